using System.Collections.Generic;
using VELMENEX.DevKit;

/// <summary>
/// Keeps a CallbackInfo under a text key that a native call can carry and hand back.
/// </summary>
public static class CallbackManager
{
    static Dictionary<string, CallbackInfo> callbacks = new Dictionary<string, CallbackInfo>();
    static int lastKey;

    public static string Set(CallbackInfo cbi)
    {
        string key = (++lastKey).ToString();
        callbacks[key] = cbi;
        return key;
    }

    public static CallbackInfo Get(string key)
    {
        CallbackInfo cbi;
        callbacks.TryGetValue(key, out cbi);
        return cbi;
    }
}
