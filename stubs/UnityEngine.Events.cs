// Stand-in for Unity's events (namespace UnityEngine.Events: UnityAction, UnityEvent), for running the game's
// scripts without Unity. Listeners are kept in a List of delegates inside [Serializable] classes, so that cloning a
// prefab rebinds the listeners that point into the prefab to the clone's components.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        /// <summary>Calls the listeners in the order they were added; one added during the call waits for the next.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in m_Listeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Listeners.Add(call);
        }

        internal UnityAction<T0>[] Listeners()
        {
            return m_Listeners.ToArray();
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Listeners())
            {
                call(arg0);
            }
        }
    }
}
