// Stand-in for the Unity engine (UnityEngine.Events): events with runtime listeners and with the
// persistent calls a scene holds (target object, method name, optional argument), which Instantiate
// copies. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        sealed class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }

        readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>A call as a scene holds it: the method is looked up by name on the target when the event fires.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = methodName, argument = argument });
        }

        public int GetPersistentEventCount() { return persistentCalls.Count; }

        internal UnityEventBase CopyPersistent(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall call in persistentCalls)
            {
                object argument = call.argument is Object o ? remap(o) : call.argument;
                copy.persistentCalls.Add(new PersistentCall { target = remap(call.target), method = call.method, argument = argument });
            }
            return copy;
        }

        protected void InvokeAll(Delegate runtime, object[] eventArgs)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                // Unity stores a listener mode for each persistent call, whereas this stub infers
                // one: a stored argument is passed on its own; otherwise a parameterless method of
                // that name is called with no arguments, and failing that the event's own
                // arguments are passed.
                object[] args = call.argument != null ? new[] { call.argument } : Engine.FindMethod(call.target.GetType(), call.method, 0) != null ? new object[0] : eventArgs;
                MethodInfo m = Engine.FindMethod(call.target.GetType(), call.method, args.Length);
                if (m == null)
                {
                    Debug.LogError("Missing method " + call.method + " on " + call.target.name);
                    continue;
                }
                Run(() => m.Invoke(call.target, args));
            }
            if (runtime == null) return;
            foreach (Delegate d in runtime.GetInvocationList())
            {
                Run(() => d.DynamicInvoke(eventArgs));
            }
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Host.ReportException(e.InnerException ?? e);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        UnityAction listeners;

        public void AddListener(UnityAction call) { listeners += call; }
        public void RemoveListener(UnityAction call) { listeners -= call; }
        public void RemoveAllListeners() { listeners = null; }
        public void Invoke() { InvokeAll(listeners, new object[0]); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call) { listeners += call; }
        public void RemoveListener(UnityAction<T0> call) { listeners -= call; }
        public void RemoveAllListeners() { listeners = null; }
        public void Invoke(T0 arg0) { InvokeAll(listeners, new object[] { arg0 }); }
    }
}
