using System.Collections.Generic;

namespace Assets.Scripts.Launch.Template
{
    /// <summary>
    /// Holds loaded objects by name for the rest of the run.
    /// </summary>
    public class CacheObjects
    {
        private static Dictionary<string, object> foreverCache = new Dictionary<string, object>();

        public static void PushForeverCache(string name, object obj)
        {
            foreverCache[name] = obj;
        }
    }
}
