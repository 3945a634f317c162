/*
 * Relays system notifications from the Java class com.tj.sdk.TJAppReceiver. On Android, Awake gets
 * the class, Start calls its Init, and incoming messages arrive as strings at
 * TJAppReceiver_OnReceive.
 */
using System;
using UnityEngine;

/// <summary>
/// 接收系统消息
/// </summary>
public class TJAppReceiver : MonoBehaviour
{
    // 应用进入后台
    public static Action ApplicationDidEnterBackground;

    static AndroidJavaClass AJC;

    private void Awake()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AJC = new AndroidJavaClass("com.tj.sdk.TJAppReceiver");
                break;
        }
    }

    private void Start()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Debug.Log("TJAppReceiver");
                // Init runs in Start, after this object's Awake has set AJC.
                AJC.CallStatic("Init");
                Debug.Log("TJAppReceiver");
                break;
        }
    }

    /// <summary>
    /// 接收系统回调
    /// </summary>
    public void TJAppReceiver_OnReceive(string param)
    {
        Debug.Log("TJAppReceiver_OnReceive = " + param);
        switch (param)
        {
            case "ApplicationDidEnterBackground":
                // Only the "ApplicationDidEnterBackground" message fires the static action, and
                // only when a handler is subscribed, as TJAD does on mobile; other strings are
                // logged and ignored.
                if (ApplicationDidEnterBackground != null)
                {
                    ApplicationDidEnterBackground();
                }
                break;

            default:
                break;
        }
    }
}
