/*
 * Runs a rewarded-video feature whose limits and coin amounts come from the base class's configs
 * table, with a per-adid reward count kept in PlayerPrefs as the cap. Every CheckAndShow variant
 * takes the same path. It probes ad readiness and logs the request. It stops with a logged reason
 * if the feature is closed or the cap is reached. Otherwise it registers reward and no-ad handlers
 * on a CallbackInfo and hands it to TJAD.RewardAD. The handlers, not the show call, apply the
 * reward, raise the count and log the final result, so the count rises only when a reward event
 * fires.
 */
using VELMENEX;
using System;
using UnityEngine;
using VELMENEX.DevKit;
using EventType = VELMENEX.DevKit.EventType;

/// <summary>
/// 广告激励实验.
/// </summary>
public class RewardVideoAbt : NormetiaAbtConfig<RewardVideoAbt>
{
    /// <summary>
    /// These defaults match the fallbacks in GetConfig, which overwrites each field when its config
    /// entry parses.
    /// </summary>
    public int minChapter = 0;
    public int maxTimes = 10;
    public int freeCoins = 60;
    public int dwnldFreeCoins = 120;
    public int shuffleCount = 2;
    public int needCount = 3;
    public int rewarded_type = 1;

    public RewardVideoAbt(string id) : base(id) { }
    protected override void GetConfig()
    {
        base.GetConfig();
        // string.Empty + entry turns the config value into text, and a null entry gives an empty
        // string. A failed TryParse still writes 0 to the out field, so each branch must restore
        // the default. For example, "ten" would otherwise leave maxTimes at 0 and block every
        // show.
        if (!int.TryParse(string.Empty + configs["maxTimes"], out maxTimes))
        {
            maxTimes = 10;
        }
        if (!int.TryParse(string.Empty + configs["freeCoins"], out freeCoins))
        {
            freeCoins = 60;
        }
        if (!int.TryParse(string.Empty + configs["dwnldFreeCoins"], out dwnldFreeCoins))
        {
            dwnldFreeCoins = 120;
        }
        if (!int.TryParse(string.Empty + configs["shuffleCount"], out shuffleCount))
        {
            shuffleCount = 2;
        }
        if (!int.TryParse(string.Empty + configs["rewarded_type"], out rewarded_type))
        {
            rewarded_type = 1;
        }
        if (!int.TryParse(string.Empty + configs["needCount"], out needCount))
        {
            needCount = 3;
        }
        if (!int.TryParse(string.Empty + configs["minChapter"], out minChapter))
        {
            minChapter = 0;
        }
    }
    /// <summary>
    /// This is the number of rewards granted so far for this adid. It is stored in PlayerPrefs
    /// under adid + "count", so it survives restarts, and it reads 0 before the first write.
    /// </summary>
    int count
    {
        get { return PlayerPrefs.GetInt(adid + "count", 0); }
        set { PlayerPrefs.SetInt(adid + "count", value); }
    }

    /// <summary>
    /// True while rewards remain and the feature is open. For example, maxTimes 10 with count 7
    /// leaves 3, so the result is true; at count 10 it is false.
    /// </summary>
    public bool CheckTime() { return maxTimes - count > 0 && this.open; }
    public bool CheckdwnldMaxTimes() { return maxTimes - count > 0 && this.open; }
    /// <summary>
    /// Only rewarded_type 1 gives true, and 1 is also what GetConfig falls back to when the entry
    /// is missing or not an integer.
    /// </summary>
    public bool Checkdwnld() { return rewarded_type == 1; }

    /// <summary>
    /// 检查广告并播放
    /// </summary>
    public void CheckAndShow(string place, Vector3 cionPos, CallbackInfo cbi = null)
    {
        // result records readiness at call time (1 ready, 0 not). The handlers below capture it,
        // so every Ad_Result for this request carries the same value.
        int result = 0;
        if (TJAvidly.IsRewardReady())
        {
            result = 1;
        }
        else
        {
            // When no ad is ready the tip is shown, but the request is still logged and the checks
            // and RewardAD below still run.
            UIManager.CreatePanel<TipPanel>(true, "The video is not ready!Please try again later!");
        }

        TJGA.Ad_Request(place, result);
        if (!open)
        {
            TJGA.Ad_Result(place, result, "close");
            return;
        }
        // This is the same cap test as CheckTime. It must happen here because count only rises
        // later, when the reward event fires.
        if (maxTimes - count <= 0)
        {
            TJGA.Ad_Result(place, result, "maxTimes");
            return;
        }
        if (cbi == null)
        {
            cbi = new CallbackInfo();
        }
        // Coins and count change only when the 发放奖励 event fires. On platforms other than iOS and
        // Android, RewardAD fires it at once, so the reward is granted without a video.
        cbi.Add(EventType.发放奖励, () =>
        {
            GamePanel panel = UIManager.GetPanelScript<GamePanel>();
            if (panel != null)
            {
                panel.ShowVideoGet(cionPos);
            }
            LevelPanel panel1 = UIManager.GetPanelScript<LevelPanel>();
            if (panel1 != null)
            {
                panel1.ShowVideoGet(cionPos);
            }
            // freeCoins comes from config and defaults to 60.
            Player.main.Coin += freeCoins;
            count++;
            TJGA.Ad_Result(place, result, "1");
        });

        // A no-ad outcome only logs, and count is untouched, so the attempt does not use up the
        // cap.
        cbi.Add(EventType.没有广告, () =>
        {
            TJGA.Ad_Result(place, result, "noAdv");
        });

        TJAD.RewardAD(cbi, adid);
    }


    /// <summary>
    /// 检查广告并播放(Spin界面双倍奖励)
    /// </summary>
    public void CheckAndShowSpinDouble(string place, CallbackInfo cbi = null)
    {
        int result = 0;
        if (TJAvidly.IsRewardReady())
        {
            result = 1;
        }
        else
        {
            UIManager.CreatePanel<TipPanel>(true, "The video is not ready!Please try again later!");
        }

        TJGA.Ad_Request(place, result);
        if (!open)
        {
            TJGA.Ad_Result(place, result, "close");
            return;
        }
        if (maxTimes - count <= 0)
        {
            TJGA.Ad_Result(place, result, "maxTimes");
            return;
        }
        if (cbi == null)
        {
            cbi = new CallbackInfo();
        }
        // The reward here is the GoldRewardPanel spin started with false; no coins are added in
        // this handler.
        cbi.Add(EventType.发放奖励, () =>
        {
            GoldRewardPanel panel = UIManager.GetPanelScript<GoldRewardPanel>();
            if (panel != null)
            {
                panel.Spin(false);
            }
            count++;
            TJGA.Ad_Result(place, result, "1");
        });

        cbi.Add(EventType.没有广告, () =>
        {
            TJGA.Ad_Result(place, result, "noAdv");
        });

        TJAD.RewardAD(cbi, adid);
    }

    /// <summary>
    /// 检查广告并播放(每日奖励界面双倍奖励)
    /// </summary>
    public void CheckAndShowDailyDouble(string place, CallbackInfo cbi = null)
    {
        int result = 0;
        if (TJAvidly.IsRewardReady())
        {
            result = 1;
        }
        else
        {
            UIManager.CreatePanel<TipPanel>(true, "The video is not ready!Please try again later!");
        }

        TJGA.Ad_Request(place, result);
        if (!open)
        {
            TJGA.Ad_Result(place, result, "close");
            return;
        }
        if (maxTimes - count <= 0)
        {
            TJGA.Ad_Result(place, result, "maxTimes");
            return;
        }
        if (cbi == null)
        {
            cbi = new CallbackInfo();
        }
        // The reward here is the sign-in panel's ADExtra; coins are not added directly.
        cbi.Add(EventType.发放奖励, () =>
        {
            SignInPanel panel = UIManager.GetPanelScript<SignInPanel>();
            if (panel != null)
            {
                panel.ADExtra();
            }
            count++;
            TJGA.Ad_Result(place, result, "1");
        });

        cbi.Add(EventType.没有广告, () =>
        {
            TJGA.Ad_Result(place, result, "noAdv");
        });

        TJAD.RewardAD(cbi, adid);
    }

    /// <summary>
    /// 检查广告并播放(点击再得免费金币奖励)
    /// </summary>
    public void CheckAndShowCoinDouble(string place, CallbackInfo cbi = null)
    {
        int result = 0;
        if (TJAvidly.IsRewardReady())
        {
            result = 1;
        }
        else
        {
            UIManager.CreatePanel<TipPanel>(true, "The video is not ready!Please try again later!");
        }

        TJGA.Ad_Request(place, result);
        if (!open)
        {
            TJGA.Ad_Result(place, result, "close");
            return;
        }
        if (maxTimes - count <= 0)
        {
            TJGA.Ad_Result(place, result, "maxTimes");
            return;
        }
        if (cbi == null)
        {
            cbi = new CallbackInfo();
        }
        cbi.Add(EventType.发放奖励, () =>
        {
            GamePanel panel = UIManager.GetPanelScript<GamePanel>();
            if (panel != null)
            {
                panel.ADExtra();
            }
            // These are a fixed 20 coins, separate from freeCoins and dwnldFreeCoins, added after
            // GamePanel.ADExtra runs.
            Player.main.Coin += 20;
            count++;
            TJGA.Ad_Result(place, result, "1");
        });

        cbi.Add(EventType.没有广告, () =>
        {
            TJGA.Ad_Result(place, result, "noAdv");
        });

        TJAD.RewardAD(cbi, adid);
    }

    /// <summary>
    /// 检查广告并播放(点击给免费金币奖励)
    /// </summary>
    public void CheckAndShowClickAD(string place, Vector3 cionPos, CallbackInfo cbi = null)
    {
        int result = 0;
        if (TJAvidly.IsRewardReady())
        {
            result = 1;
        }
        else
        {
            UIManager.CreatePanel<TipPanel>(true, "The video is not ready!Please try again later!");
        }

        TJGA.Ad_Request(place, result);
        if (!open)
        {
            TJGA.Ad_Result(place, result, "close");
            return;
        }
        if (maxTimes - count <= 0)
        {
            TJGA.Ad_Result(place, result, "maxTimes");
            return;
        }
        if (cbi == null)
        {
            cbi = new CallbackInfo();
        }
        // The reward hangs on the 点击 event instead of 发放奖励 and pays dwnldFreeCoins (default 120).
        // RewardAD's fallback on other platforms runs only 发放奖励, so this handler does not fire
        // there.
        cbi.Add(EventType.点击, () =>
        {
            GamePanel panel = UIManager.GetPanelScript<GamePanel>();
            if (panel != null)
            {
                panel.ShowVideoGet(cionPos);
            }
            LevelPanel panel1 = UIManager.GetPanelScript<LevelPanel>();
            if (panel1 != null)
            {
                panel1.ShowVideoGet(cionPos);
            }
            Player.main.Coin += dwnldFreeCoins;
            count++;
            TJGA.Ad_Result(place, result, "1");
        });

        cbi.Add(EventType.没有广告, () =>
        {
            TJGA.Ad_Result(place, result, "noAdv");
        });

        TJAD.RewardAD(cbi, adid);
    }


    /// <summary>
    /// 检查广告并播放(尝试主题)
    /// </summary>
    public void CheckAndShowTryTheme(string place, Action action)
    {
        // Unlike the other variants, this one shows no tip panel when the ad is not ready.
        int result = 0;
        if (TJAvidly.IsRewardReady())
        {
            result = 1;
        }
        TJGA.Ad_Request(place, result);
        if (!open)
        {
            TJGA.Ad_Result(place, result, "close");
            return;
        }
        if (maxTimes - count <= 0)
        {
            TJGA.Ad_Result(place, result, "maxTimes");
            return;
        }
        // A new CallbackInfo is always built here, so callers hook in only through action. action
        // must be non-null when the reward fires, and it runs before count is raised.
        CallbackInfo cbi = new CallbackInfo();
        cbi.Add(EventType.发放奖励, () =>
        {
            action();
            count++;
            TJGA.Ad_Result(place, result, "1");
        });

        cbi.Add(EventType.没有广告, () =>
        {
            TJGA.Ad_Result(place, result, "noAdv");
        });

        TJAD.RewardAD(cbi, adid);
    }

}
