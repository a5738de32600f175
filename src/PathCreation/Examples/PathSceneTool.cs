/*
 * Abstract base for edit-mode tools bound to a path creator: TriggerUpdate forwards to the
 * subclass's PathUpdated, and destruction raises onDestroyed for listeners.
 */
using System;
using UnityEngine;

namespace PathCreation.Examples
{
    [ExecuteInEditMode]
    public abstract class PathSceneTool : MonoBehaviour
    {
        public PathCreator pathCreator;
        public bool autoUpdate = true;

        public event Action onDestroyed;

        protected VertexPath path
        {
            get
            {
                return pathCreator.path;
            }
        }

        public void TriggerUpdate()
        {
            PathUpdated();
        }

        protected abstract void PathUpdated();

        protected virtual void OnDestroy()
        {
            // Skips raising when nothing is subscribed.
            if (onDestroyed != null)
            {
                onDestroyed();
            }
        }
    }
}
