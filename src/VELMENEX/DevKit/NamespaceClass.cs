/*
 * Groups every type of the executing assembly by namespace and answers lookups from that cache.
 * Get builds the cache on first use, and calling Refresh rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace VELMENEX.DevKit
{
    public class NamespaceClass
    {
        static Dictionary<string, List<Type>> Dic;

        public static void Refresh()
        {
            Dic = new Dictionary<string, List<Type>>();
            foreach (var item in Assembly.GetExecutingAssembly().GetTypes())
            {
                var key = item.Namespace;
                if (string.IsNullOrEmpty(key))
                {
                    // Types with no namespace go under "global", so Get("global") returns them.
                    key = "global";
                }
                if (!Dic.ContainsKey(key))
                {
                    Dic[key] = new List<Type>();
                }
                Dic[key].Add(item);
            }
        }
        public static List<Type> Get(string ns)
        {
            if (Dic == null)
            {
                Refresh();
            }
            // Get returns a fresh copy, so callers can change it without touching the cache. An
            // unknown namespace yields an empty list.
            var list = new List<Type>();
            if (Dic.ContainsKey(ns))
            {
                foreach (var item in Dic[ns])
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
