/*
 * Static forwarders to Unity's Debug logging for errors, warnings and formatted messages, which
 * pass their arguments straight through.
 */
using UnityEngine;

public class LogSystem
{
    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogErrorFormat(string format, params object[] args)
    {
        Debug.LogErrorFormat(format, args);
    }

    public static void LogFormat(string format, params object[] args)
    {
        Debug.LogFormat(format, args);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }
}
