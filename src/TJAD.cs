/*
 * Connects game code to the TJAvidly calls: the static methods show banner, interstitial and
 * rewarded ads on iOS and Android, and on other platforms they do nothing or fall back. As a
 * component it stores the time of the last pause. On mobile it also subscribes to TJAppReceiver's
 * background action so that AwakenAD can request a wake-up interstitial.
 */
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

/// <summary>
/// 平台SDK回调脚本
/// </summary>
public class TJAD : MonoBehaviour
{
    private System.DateTime pauseTime;

    private void Awake()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                // The handler is added once per Awake. It measures seconds since the stored
                // pauseTime and calls AwakenAD when that value is not negative.
                TJAppReceiver.ApplicationDidEnterBackground += () =>
                {
                    float passtime = (System.DateTime.Now - pauseTime).Seconds;
                    Debug.Log("passtime = " + passtime);
                    if (passtime >= 0)
                    {
                        AwakenAD();
                    }
                };
                break;
        }
    }
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Only the pause edge stores a time, and the background handler registered in Awake
            // reads it.
            this.pauseTime = System.DateTime.Now;
        }
        else
        {

        }
    }

    /// <summary>
    /// 横幅广告
    /// </summary>
    public static void BannerAD(bool show, string id = "")
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                Debug.Log("ShowBanner = " + show + " id = " + id);
                TJAvidly.ShowBanner(show, id, false);
                break;
        }
    }

    /// <summary>
    /// 插播广告
    /// </summary>
    public static void InsertAD(CallbackInfo cbi, string id = "")
    {
        // A null cbi is replaced, so the SDK always receives a callback object.
        if (cbi == null) { cbi = new CallbackInfo(); }
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                TJAvidly.ShowInterstitial(cbi, id);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 激励广告.
    /// </summary>
    public static void RewardAD(CallbackInfo cbi, string id = "")
    {
        if (cbi == null)
            cbi = new CallbackInfo();
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                TJAvidly.ShowReward(cbi, id);
                break;
            default:
                // Outside iOS and Android no ad is shown, and the reward event runs at once, so
                // callers' 发放奖励 handlers still execute.
                cbi.Run(EventType.发放奖励);
                break;
        }
    }

    /// <summary>
    /// 唤醒广告.
    /// </summary>
    public static void AwakenAD()
    {
        Debug.Log("AwakenAD");
        // Players with Bo_NoAdv set get no wake-up ad; for everyone else, the InsertAbt config
        // keyed "wakeUp_int" decides through its CheckAndShow.
        if (Player.Bo_NoAdv) return;
        NormetiaAbtConfig<InsertAbt>.Get("wakeUp_int")
            .CheckAndShow("wakeUp_int", null);
    }
}
