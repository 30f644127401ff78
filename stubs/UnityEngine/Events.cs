// A stand-in for Unity's engine, not the engine: events whose calls are stored as a target and a
// method name, as the editor saves a button's wiring, so a copied prefab calls its own copies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private List<(Object target, string method, object[] args)> calls = new List<(Object, string, object[])>();

        /// <summary>Calls target's public method of that name with these arguments.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args)
        {
            calls.Add((target, method, args));
        }

        protected void Fire()
        {
            foreach (var (target, method, args) in calls.ToArray())
            {
                MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(x => x.Name == method && x.GetParameters().Length == args.Length);
                try { m.Invoke(target, args); }
                catch (Exception e) { Engine.Log(e); }
            }
        }

        internal UnityEventBase Copy(Func<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(c => ((Object)map(c.target), c.method, c.args)).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { Fire(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg) { Fire(); }
    }
}
