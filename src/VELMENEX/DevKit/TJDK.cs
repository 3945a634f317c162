/*
 * Owns a single shared GameObject named TJSDK that hosts the kit components, and hands out
 * components on it by type, adding one when none exists. MBI singletons resolve through
 * GetComponent, so a component already attached to the object is returned before a new one is
 * added.
 */
using System;
using UnityEngine;

namespace VELMENEX.DevKit
{
    public static class TJDK
    {
        private static GameObject _GO = null;
        private static GameObject GO
        {
            get
            {
                // The search also covers inactive objects and takes the first object whose name
                // contains TJSDK. It runs again if the cached object was destroyed, because
                // Unity's null check treats destroyed objects as null.
                if (_GO == null)
                {
                    // 查找任何名称含TJSDK的对象
                    foreach (var item in Resources.FindObjectsOfTypeAll<GameObject>())
                    {
                        if (item.name != null && item.name.Contains("TJSDK"))
                        {
                            _GO = item;
                            break;
                        }
                    }
                }

                if (_GO == null)
                {
                    _GO = new GameObject();
                }
                // The name is set to exactly TJSDK on every read, whether the object was found or
                // created.
                _GO.name = "TJSDK";
                return _GO;
            }
        }
        public static T GetComponent<T>() where T : class
        {
            var c = GetComponent(typeof(T));
            return c as T;
        }
        public static object GetComponent(Type type)
        {
            var c = GO.GetComponent(type);
            if (c == null)
            {
                c = GO.AddComponent(type);
            }
            return c;
        }
        public static void RemoveComponent<T>() where T : class
        {
            RemoveComponent(typeof(T));
        }
        public static void RemoveComponent(Type type)
        {
            var c = GO.GetComponent(type) as Component;
            if (c != null)
            {
                GameObject.DestroyImmediate(c);
            }
        }

        public static T[] GetComponents<T>() where T : class
        {
            return GO.GetComponents<T>();
        }
    }
}
