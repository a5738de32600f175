/*
 * Fills a holder object with prefab copies spaced evenly along the creator's vertex path, clearing
 * earlier copies first; this reruns whenever the base class's update hook fires, in edit mode too.
 */
using UnityEngine;

namespace PathCreation.Examples
{
    [ExecuteInEditMode]
    public class PathPlacer : PathSceneTool
    {
        public GameObject prefab;
        public GameObject holder;
        public float spacing = 3;
        const float minSpacing = .1f;

        void Generate()
        {
            if (pathCreator != null && prefab != null && holder != null)
            {
                // Clears old copies so repeated updates don't stack duplicates.
                DestroyObjects();

                VertexPath path = pathCreator.path;

                // The 0.1 floor keeps the loop finite for zero or negative spacing; length 10,
                // spacing 3 places copies at 0, 3, 6, 9.
                spacing = Mathf.Max(minSpacing, spacing);
                float dst = 0;

                while (dst < path.length)
                {
                    Vector3 point = path.GetPointAtDistance(dst);
                    Quaternion rot = path.GetRotationAtDistance(dst);
                    Instantiate(prefab, point, rot, holder.transform);
                    dst += spacing;
                }
            }
        }

        void DestroyObjects()
        {
            int numChildren = holder.transform.childCount;
            // Backwards, because each immediate destroy shifts later child indexes.
            for (int i = numChildren - 1; i >= 0; i--)
            {
                DestroyImmediate(holder.transform.GetChild(i).gameObject, false);
            }
        }

        protected override void PathUpdated()
        {
            if (pathCreator != null)
            {
                Generate();
            }
        }
    }
}
