/*
 * Stores named callbacks under any object key and fires them later. It keeps one Hashtable per
 * delegate arity, so Action, Action<T> and so on up to Action<T1,T2,T3,T4> live in separate
 * tables. Each arity has the same four steps: Get reads the stored delegate, Set replaces it, Add
 * chains a handler onto it with Delegate.Combine, and Run calls every chained handler in turn.
 * Every method stores a null key under string.Empty, so null and an empty string address the same
 * slot. Several Param classes hold one instance, which SDK code runs with its results.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VELMENEX.DevKit
{
    public class CallbackInfo
    {
        /// <summary>
        /// Holds the parameterless Action handlers, while callbacks1 to callbacks4 hold the one- to
        /// four-argument forms. The same key in two tables names two unrelated entries.
        /// </summary>
        Hashtable callbacks = new Hashtable();
        Hashtable callbacks1 = new Hashtable();
        Hashtable callbacks2 = new Hashtable();
        Hashtable callbacks3 = new Hashtable();
        Hashtable callbacks4 = new Hashtable();

        // ==============================================================================================================
        public Action Get(object key)
        {
            // Hashtable throws on a null key, hence the substitution. A missing key reads back as
            // null, so Get returns null for unknown keys.
            if (key == null) key = string.Empty;
            return callbacks[key] as Action;
        }

        public void Set(object key, Action value)
        {
            if (key == null) key = string.Empty;
            callbacks[key] = value;
        }

        public void Add(object key, Action value)
        {
            // Delegate.Combine treats null as empty, so the first Add just stores value. Adding
            // the same handler twice makes Run call it twice.
            Set(key, (Action)Delegate.Combine(Get(key), value));
        }

        public void Run(object key)
        {
            var action = Get(key);
            if (action != null)
            {
                // Each handler in the invocation list is invoked on its own, so a handler that
                // throws is logged and the rest still run; calling the combined delegate would
                // stop at the first exception. The list is taken before the loop, so handlers
                // added during a run fire only on the next run.
                foreach (var item in action.GetInvocationList())
                {
                    try
                    {
                        (item as Action)();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        // ==============================================================================================================
        public Action<T> Get<T>(object key)
        {
            if (key == null) key = string.Empty;
            // The cast uses as, so a delegate stored with a different type argument reads back as
            // null. After Set<int>("k", a), Get<string>("k") is null, and Add<string>("k", b) then
            // replaces a with b. Callers must use the exact same T on both sides.
            return callbacks1[key] as Action<T>;
        }

        public void Set<T>(object key, Action<T> value)
        {
            if (key == null) key = string.Empty;
            callbacks1[key] = value;
        }

        public void Add<T>(object key, Action<T> value)
        {
            Set(key, (Action<T>)Delegate.Combine(Get<T>(key), value));
        }

        /// <summary>
        /// With a missing key or a mismatched T, Get&lt;T&gt; yields null and nothing runs;
        /// otherwise every handler receives the same t.
        /// </summary>
        public void Run<T>(object key, T t)
        {
            var action = Get<T>(key);
            if (action != null)
            {
                foreach (var item in action.GetInvocationList())
                {
                    try
                    {
                        (item as Action<T>)(t);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        // ==============================================================================================================
        public Action<T1, T2> Get<T1, T2>(object key)
        {
            if (key == null) key = string.Empty;
            // The two- to four-argument sections repeat the one-argument rules over callbacks2 to
            // callbacks4.
            return callbacks2[key] as Action<T1, T2>;
        }

        public void Set<T1, T2>(object key, Action<T1, T2> value)
        {
            if (key == null) key = string.Empty;
            callbacks2[key] = value;
        }

        public void Add<T1, T2>(object key, Action<T1, T2> value)
        {
            Set(key, (Action<T1, T2>)Delegate.Combine(Get<T1, T2>(key), value));
        }

        public void Run<T1, T2>(object key, T1 t1, T2 t2)
        {
            var action = Get<T1, T2>(key);
            if (action != null)
            {
                foreach (var item in action.GetInvocationList())
                {
                    try
                    {
                        (item as Action<T1, T2>)(t1, t2);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        // ==============================================================================================================
        public Action<T1, T2, T3> Get<T1, T2, T3>(object key)
        {
            if (key == null) key = string.Empty;
            return callbacks3[key] as Action<T1, T2, T3>;
        }

        public void Set<T1, T2, T3>(object key, Action<T1, T2, T3> value)
        {
            if (key == null) key = string.Empty;
            callbacks3[key] = value;
        }

        public void Add<T1, T2, T3>(object key, Action<T1, T2, T3> value)
        {
            Set(key, (Action<T1, T2, T3>)Delegate.Combine(Get<T1, T2, T3>(key), value));
        }

        public void Run<T1, T2, T3>(object key, T1 t1, T2 t2, T3 t3)
        {
            var action = Get<T1, T2, T3>(key);
            if (action != null)
            {
                foreach (var item in action.GetInvocationList())
                {
                    try
                    {
                        (item as Action<T1, T2, T3>)(t1, t2, t3);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        // ==============================================================================================================
        public Action<T1, T2, T3, T4> Get<T1, T2, T3, T4>(object key)
        {
            if (key == null) key = string.Empty;
            return callbacks4[key] as Action<T1, T2, T3, T4>;
        }

        public void Set<T1, T2, T3, T4>(object key, Action<T1, T2, T3, T4> value)
        {
            if (key == null) key = string.Empty;
            callbacks4[key] = value;
        }

        public void Add<T1, T2, T3, T4>(object key, Action<T1, T2, T3, T4> value)
        {
            Set(key, (Action<T1, T2, T3, T4>)Delegate.Combine(Get<T1, T2, T3, T4>(key), value));
        }

        public void Run<T1, T2, T3, T4>(object key, T1 t1, T2 t2, T3 t3, T4 t4)
        {
            var action = Get<T1, T2, T3, T4>(key);
            if (action != null)
            {
                foreach (var item in action.GetInvocationList())
                {
                    try
                    {
                        (item as Action<T1, T2, T3, T4>)(t1, t2, t3, t4);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
