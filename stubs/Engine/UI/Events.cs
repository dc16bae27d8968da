// Stand-in for the Unity engine's UnityEvent (UnityEngine.Events): listeners added at run time, and calls wired as a scene wires them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        // A call wired in a scene: RemoveAllListeners keeps it, Instantiate copies it pointed at the copy.
        [Serializable]
        public class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<UnityAction> m_Calls = new List<UnityAction>();

        // Wires a method of a component as a scene does (the editor's UnityEventTools.AddPersistentListener).
        public void AddPersistentListener(UnityAction _call)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)_call.Target, methodName = _call.Method.Name });
        }

        public void AddListener(UnityAction _call) => m_Calls.Add(_call);

        public void RemoveAllListeners() => m_Calls.Clear();

        // Calls the scene's calls, then the run-time ones, as they were when Invoke began; a destroyed target is skipped.
        public void Invoke()
        {
            List<UnityAction> calls = new List<UnityAction>(m_Calls);
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target != null)
                {
                    call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(call.target, null);
                }
            }
            foreach (UnityAction call in calls)
            {
                if (!(call.Target is Object target) || target != null)
                {
                    call();
                }
            }
        }
    }
}
