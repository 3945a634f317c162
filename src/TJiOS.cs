/*
 * Calls native functions linked into the app (DllImport "__Internal"), but only when running on
 * iPhone. On every other platform each method just logs its argument and never calls the externs.
 */
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// iOS原生接口
/// </summary>
public static class TJiOS
{
    [DllImport("__Internal", EntryPoint = "TJiOS_ShowMessage")]
    private static extern void TJiOS_ShowMessage(string msg);

    [DllImport("__Internal", EntryPoint = "TJiOS_ReviewApp")]
    private static extern void TJiOS_ReviewApp(string appId);

    public static void ShowMessage(string msg)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            TJiOS_ShowMessage(msg);
        }
        else
        {
            Debug.Log("TJiOS ShowMessage = " + msg);
        }
    }

    public static void ReviewApp(string appId)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            TJiOS_ReviewApp(appId);
        }
        else
        {
            Debug.Log("TJiOS ReviewApp = " + appId);
        }
    }
}
