/*
 * Decides whether to show an interstitial ad for one ad id using its remote experiment config.
 * CheckAndShow logs a request along with whether an ad is ready, stops if the experiment is closed
 * or this id has already been shown maxTimes times, and otherwise hands a CallbackInfo to
 * TJAD.InsertAD. The shown count goes up only when an impression event fires.
 */
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

/// <summary>
/// 插屏广告实验.
/// </summary>
public class InsertAbt : NormetiaAbtConfig<InsertAbt>
{
    public int minLevel = 0;
    int maxTimes = 10;

    public InsertAbt(string id) : base(id) { }
    protected override void GetConfig()
    {
        base.GetConfig();
        // Prefixing string.Empty turns a missing key (null) into "", which fails to parse and
        // falls back to the default. A JSON number such as 3 becomes "3" and parses.
        if (!int.TryParse(string.Empty + configs["minLevel"], out minLevel))
        {
            minLevel = 0;
        }
        if (!int.TryParse(string.Empty + configs["maxTimes"], out maxTimes))
        {
            maxTimes = 10;
        }
    }

    /// <summary>
    /// The count is kept in PlayerPrefs under adid + "count", so it carries over between sessions,
    /// and nothing here lowers it.
    /// </summary>
    int count
    {
        get { return PlayerPrefs.GetInt(adid + "count", 0); }
        set { PlayerPrefs.SetInt(adid + "count", value); }
    }

    /// <summary>
    /// 检查广告并播放
    /// </summary>
    public void CheckAndShow(string place, CallbackInfo cbi = null)
    {
        int result = 0;
        if (TJAvidly.IsInterstitialReady(adid))
        {
            result = 1;
        }

        TJGA.Ad_Request(place, result);
        if (!open)
        {
            TJGA.Ad_Result(place, result, "close");
            return;
        }
        // With maxTimes 10 and a count of 10, the result is 0, so the request is logged as
        // "maxTimes" and no ad is requested.
        if (maxTimes - count <= 0)
        {
            TJGA.Ad_Result(place, result, "maxTimes");
            return;
        }
        if (cbi == null)
        {
            cbi = new CallbackInfo();
        }
        cbi.Add(EventType.曝光, () =>
        {
            count++;
            TJGA.Ad_Result(place, result, "1");
        });

        cbi.Add(EventType.没有广告, () =>
        {
            TJGA.Ad_Result(place, result, "noAdv");
        });

        TJAD.InsertAD(cbi, adid);
    }
}
