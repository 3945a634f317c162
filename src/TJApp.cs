/*
 * Holds the per-platform app IDs set on a scene component and exposes them along with a store URL,
 * a message prompt and a review request. Each of these dispatches to the iOS or Android helper by
 * runtime platform. Awake stores the component in a static, so on iOS or Android the static
 * members need that Awake to have run before use.
 */
using UnityEngine;

/// <summary>
/// 应用配置信息
/// </summary>
public class TJAPP : MonoBehaviour
{
    public string AppId_android;
    public string AppId_ios;
    static TJAPP Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 应用ID
    /// </summary>
    public static string AppId
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return Instance.AppId_ios;
                case RuntimePlatform.Android:
                    return Instance.AppId_android;
                default:
                    // Other platforms get fixed text and never touch Instance, so no component is
                    // needed there.
                    return "AppId";
            }
        }
    }
    public static string AppUrl
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    // The store page address is built from the same per-platform ID, and other
                    // platforms get a fixed fallback address.
                    return "https://itunes.apple.com/app/id" + Instance.AppId_ios;
                case RuntimePlatform.Android:
                    return "https://play.google.com/store/apps/details?id=" + Instance.AppId_android;
                default:
                    return "https://www.baidu.com/";
            }
        }
    }

    /// <summary>
    /// 普通对话
    /// </summary>
    public static void ShowMessage(string msg)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                TJiOS.ShowMessage(msg);
                break;
            case RuntimePlatform.Android:
                TJAndroid.ShowMessage(msg);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 打分评价
    /// </summary>
    public static void ReviewApp()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                // The iOS helper needs the app ID for the review request, while the Android helper
                // takes none.
                TJiOS.ReviewApp(AppId);
                break;
            case RuntimePlatform.Android:
                TJAndroid.ReviewApp();
                break;
            default:
                break;
        }
    }
}
