/*
 * Wraps static calls into the Java class com.tj.sdk.TJAndroid for review, mail, image sharing,
 * message prompts, the quit dialog, GetMetaID lookups and typed key-value storage. Awake creates
 * the AndroidJavaClass handle only on Android, so every method needs that Awake to have run on an
 * Android device first. The storage methods pass the Java ApplicationContext as their first
 * argument, fetching it anew on each call.
 */
using UnityEngine;

/// <summary>
/// Android脚本工具
/// </summary>
public class TJAndroid : MonoBehaviour
{
    /// <summary>
    /// This stays null off Android, so any static call there throws a NullReferenceException.
    /// </summary>
    static AndroidJavaClass AJC;

    private void Awake()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AJC = new AndroidJavaClass("com.tj.sdk.TJAndroid");
                break;
        }
    }

    /// <summary>
    /// 去评分.
    /// </summary>
    public static void ReviewApp()
    {
        AJC.CallStatic("ReviewApp", "com.android.vending");
    }

    /// <summary>
    /// 发送邮件
    /// </summary>
    public static void SendMail(string address, string title, string text)
    {
        AJC.CallStatic("SendMail", address, title, text);
    }

    /// <summary>
    /// 分享图片
    /// </summary>
    public static void NativeShare(string image)
    {
        AJC.CallStatic("NativeShare", image);
    }

    /// <summary>
    /// 消息提示框
    /// </summary>
    public static void ShowMessage(string msg)
    {
        AJC.CallStatic("ShowMessage", msg);
    }

    /// <summary>
    /// 退出对话框
    /// </summary>
    public static void QuitDialog()
    {
        AJC.CallStatic("QuitDialog");
    }

    /// <summary>
    /// 获取标签数据
    /// </summary>
    public static string GetMetaID(string id)
    {
        return AJC.CallStatic<string>("GetMetaID", id);
    }

    /// <summary>
    /// 获取Unity活动
    /// </summary>
    public static AndroidJavaObject UnityContext
    {
        // Each read makes a fresh Java call rather than reusing a cached object.
        get { return AJC.CallStatic<AndroidJavaObject>("UnityContext"); }
    }

    /// <summary>
    /// 获取主Unity应用
    /// </summary>
    public static AndroidJavaObject ApplicationContext
    {
        get { return AJC.CallStatic<AndroidJavaObject>("ApplicationContext"); }
    }

    // 保存对象到本地数据库;
    public static void SaveData(string key, string value)
    {
        // The save overloads differ only by value type, which selects the matching Java SaveData
        // overload. Values are read back with the Load method of the same type, each of which
        // again passes ApplicationContext and the key.
        AJC.CallStatic("SaveData", ApplicationContext, key, value);
    }

    // 加载数据
    public static string LoadDataString(string key)
    {
        return AJC.CallStatic<string>("LoadDataString", ApplicationContext, key);
    }

    public static void SaveData(string key, int value)
    {
        AJC.CallStatic("SaveData", ApplicationContext, key, value);
    }

    public static int LoadDataInt(string key)
    {
        return AJC.CallStatic<int>("LoadDataInt", ApplicationContext, key);
    }

    public static void SaveData(string key, float value)
    {
        AJC.CallStatic("SaveData", ApplicationContext, key, value);
    }

    public static float LoadDataFloat(string key)
    {
        return AJC.CallStatic<float>("LoadDataFloat", ApplicationContext, key);
    }

    public static void SaveData(string key, bool value)
    {
        AJC.CallStatic("SaveData", ApplicationContext, key, value);
    }

    public static bool LoadDataBoolean(string key)
    {
        return AJC.CallStatic<bool>("LoadDataBoolean", ApplicationContext, key);
    }
}
