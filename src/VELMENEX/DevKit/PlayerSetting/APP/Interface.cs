/*
 * Holds app-level settings and platform hooks. Manager exposes the serialized appid and channel
 * through static properties. The abstract components for messages, app review and foreground
 * listening are resolved through MBI like the other kit services.
 */
using UnityEngine;

/// <summary>
/// PlayerSetting
/// </summary>
namespace VELMENEX.DevKit.PlayerSetting.APP
{
    /// <summary>
    /// 应用管理器
    /// </summary>
    public class Manager : MBI<Manager>
    {
        [SerializeField] public string appid;
        [SerializeField] public string channel;

        /// <summary>
        /// Reads go through Instance, which adds a Manager with default field values to the shared
        /// object if none exists.
        /// </summary>
        public static string AppId
        {
            get
            {
                return Instance.appid;
            }
        }
        public static string Channel
        {
            get
            {
                return Instance.channel;
            }
        }

        public static string AppUrl
        {
            get
            {
                // iOS builds the store link from AppId, Android builds it from the bundle
                // identifier, and every other platform falls back to a fixed page.
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        return "https://itunes.apple.com/app/id" + AppId;
                    case RuntimePlatform.Android:
                        return "https://play.google.com/store/apps/details?id=" + Application.identifier;
                    default:
                        return "https://www.baidu.com/";
                }
            }
        }
    }

    public abstract class AShowMessage : MBI<AShowMessage>
    {
        public abstract void ShowMessage(string msg);
    }

    public abstract class AReviewApp : MBI<AReviewApp>
    {
        public abstract void ReviewApp(string appid);
    }

    /// <summary>
    /// 当从后台进入前台时的回调监听
    /// </summary>
    public abstract class AAddBackgroundListener : MBI<AAddBackgroundListener>
    {
        public abstract void AddBackgroundListener(System.Action a);
    }
}
