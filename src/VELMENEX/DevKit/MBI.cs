/*
 * Gives each subclass a cached static Instance, fetched on first read from TJDK.GetComponent<T>();
 * every closed type T keeps its own cache.
 */
using UnityEngine;

namespace VELMENEX.DevKit
{
    /// <summary>
    /// MBI
    /// </summary>
    public class MBI<T> : MonoBehaviour where T : class
    {
        static T _Instance;
        public static T Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = TJDK.GetComponent<T>();
                }
                return _Instance;
            }
        }
    }
}
