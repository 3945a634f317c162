using System;

/// <summary>
/// 隐私授权结果, true when the player accepted.
/// </summary>
public static class GDPR
{
    static Action<bool> callbacks;

    public static void AddCallback(Action<bool> callback)
    {
        callbacks += callback;
    }

    public static void RunCallback(bool result)
    {
        if (callbacks != null)
        {
            callbacks(result);
        }
    }
}
