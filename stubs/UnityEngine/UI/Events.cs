// Stand-in for Unity's UnityEvent and UnityAction (engine stand-in, stubs/UnityEngine): the persistent
// listeners a view gives an event ({ "m_PersistentCalls": [ { "m_Target": "@Path", "m_MethodName": "Name" } ] },
// what the inspector held; copied with the object), then the listeners added at run time, called in order by Invoke.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener set in a view: the public method of that name on a component of the target.</summary>
    [Serializable]
    public class PersistentCall
    {
        public GameObject m_Target;
        public string m_MethodName;

        internal void Invoke(params object[] args)
        {
            if (m_Target == null) return;
            foreach (var c in m_Target.GetComponents<Component>())
            {
                var method = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => m.Name == m_MethodName && (m.GetParameters().Length == args.Length || m.GetParameters().Length == 0))
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                if (method == null) continue;
                method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
                return;
            }
            throw new MissingMethodException(m_Target.name, m_MethodName);
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var p in m_PersistentCalls.ToArray()) p.Invoke();
            foreach (var l in listeners.ToArray()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (var p in m_PersistentCalls.ToArray()) p.Invoke(arg0);
            foreach (var l in listeners.ToArray()) l(arg0);
        }
    }
}
