/*
 * Runs the shop popup. Each product button calls Buy with a price-like code, which selects a
 * purchase type, logs analytics and registers a success callback that credits coins or removes ads
 * and plays a coin burst from that button. Open and close use a delayed slide guarded by canClose,
 * and a repeating one-second timer counts time on screen so a quick exit can be reported. haveBuy
 * records a purchase or a free-coin request; if it is still false at close, a reward-video offer
 * may open. A separate list of Item buttons credits coins directly through Pay.
 */
using HolaFramework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Polymer;
using TJ.DataManager;
using VELMENEX.DevKit;
using VELMENEX.DevKit.PlayerSetting;
using System.Collections;
using DG.Tweening;

public class ShopPanel : PanelLogic
{
    public GameObject LevelPrefab;
    public Transform LevelContent;
    public List<GameObject> level;
    Image MaskBG;
    CanvasGroup Texts;
    bool canClose;
    CanvasGroup ScaleRoot;
    Button[] items;
    Transform StartPoint;
    Transform EndPoint;
    /// <summary>
    /// Incremented once per second by the checkQuit timer and read only by ClosePanel.
    /// </summary>
    int secondCount;
    /// <summary>
    /// Set by any successful purchase or by Free, and read in OnClose to decide whether to offer
    /// the reward video.
    /// </summary>
    bool haveBuy;
    Button btngift;
    Button gold240;
    Button removeAD;
    Button gold720;

    Button gold1320;

    Button gold2880;
    Button gold6240;
    Button gold18000;
    Button btnfree;
    Button btnRestore;
    /// <summary>
    /// The coinFactory child of the most recently pressed product button. PlayCoinGetAni fades it
    /// out and launches coins from its position, so it is filled by Buy before any animation that
    /// uses it.
    /// </summary>
    GameObject coinFactory;
    GameObject coinPrefab;
    Text CoinText;
    GameObject coinTarget;
    public ShopPanel() : base("ShopPanel")
    {

    }
    protected override void OnInit()
    {
        haveBuy = false;
        StartPoint = gameObject.FindChild<Transform>("StartPoint");
        EndPoint = gameObject.FindChild<Transform>("EndPoint");
        MaskBG = gameObject.FindChild<Image>("MaskBG");
        Texts = gameObject.FindChild<CanvasGroup>("Texts");
        coinPrefab = gameObject.FindChild("coinPrefab");
        CoinText = gameObject.FindChild<Text>("CoinText");
        coinTarget = gameObject.FindChild("coinTarget");

        removeAD = gameObject.FindChild<Button>("removeAD");
        gold240 = gameObject.FindChild<Button>("gold240");
        btngift = gameObject.FindChild<Button>("btngift");
        gold720 = gameObject.FindChild<Button>("gold720");

        gold1320 = gameObject.FindChild<Button>("gold1320");

        gold2880 = gameObject.FindChild<Button>("gold2880");
        gold6240 = gameObject.FindChild<Button>("gold6240");
        gold18000 = gameObject.FindChild<Button>("gold18000");
        btnfree = gameObject.FindChild<Button>("btnfree");
btnRestore = gameObject.FindChild<Button>("btnRestore");

// Codes such as -100 and 99 match the cases in Buy's switch and pick the product. A code with no
// case leaves the default noADs type.
BindButton(removeAD, delegate
{
    Buy(-100, removeAD);
}, UIBase.ButtonAniType.shake, true);
        BindButton(gold240, delegate
        {
            Buy(99, gold240);
        }, UIBase.ButtonAniType.shake, true);
        BindButton(btngift, delegate
        {
            Buy(199, btngift);
        }, UIBase.ButtonAniType.shake, true);
        BindButton(gold720, delegate
        {
            Buy(299, gold720);
        }, UIBase.ButtonAniType.shake, true);
        BindButton(gold1320, delegate
        {
            Buy(499, gold1320);
        }, UIBase.ButtonAniType.shake, true);
        BindButton(gold2880, delegate
        {
            Buy(999, gold2880);
        }, UIBase.ButtonAniType.shake, true);
        BindButton(gold6240, delegate
        {
            Buy(1999, gold6240);
        }, UIBase.ButtonAniType.shake, true);
        BindButton(gold18000, delegate
        {
            Buy(4999, gold18000);
        }, UIBase.ButtonAniType.shake, true);
        BindButton(btnfree, delegate
        {
            Free();
        }, UIBase.ButtonAniType.shake, true);
        BindButton(btnRestore, delegate
        {
            Restore();
        }, UIBase.ButtonAniType.shake, true);
        // The remove-ads button is hidden once ads are already turned off.
        removeAD.gameObject.SetActive(!Player.Bo_NoAdv);
        canClose = false;
        Texts.alpha = 0f;
        ScaleRoot = gameObject.FindChild<CanvasGroup>("ScaleRoot");
        MaskBG.DOFade(0.75f, 0.2f);
        BindButton("Close", delegate { ClosePanel(); }, UIBase.ButtonAniType.shake, false, false);
        BindButton("MaskBG", delegate { ClosePanel(); }, UIBase.ButtonAniType.shake, false, false);
        ScaleRoot.DOKill(false);
        TimerManager.AddDelayTimer("delayDOMoveShopPanel", 0.05f, delegate
        {
            ScaleRoot.transform.DOMove(StartPoint.transform.position, 0.2f).OnComplete(delegate
            {
                canClose = true;
            });
        });
        Transform Content = gameObject.FindChild<Transform>("LevelContent");
        items = new Button[Content.childCount];
        // Assumes each child of LevelContent has a matching button named Item1 through ItemN. The
        // copy into index gives each closure its own value, so the third button calls Pay(2).
        for (int i = 0; i < Content.childCount; i++)
        {
            items[i] = gameObject.FindChild<Button>("Item" + (i + 1));
            int index = i;
            BindButton(items[index], delegate
            {
                Pay(index);
            });
        }
        CoinText.text = Player.main.Coin + "";
        TimerManager.AddTimerRepeat("checkQuit", 1f, delegate
        {
            secondCount++;
        });
    }

    public void Free()
    {

        // Set before any ad is watched, so closing this panel never triggers the OnClose
        // reward-video offer.
        haveBuy = true;
        // Closes the shop before the ad or tip panel opens. If the shop is still sliding in,
        // ClosePanel returns early and the shop stays open underneath.
        ClosePanel();
        TJGA.Ad_Button("ADTipBtn");
        // The time check decides between offering the free-coin video and a tip that none are left
        // today.
        if (NormetiaAbtConfig<RewardVideoAbt>.Get("storeFreeCoins_video").CheckTime())
        {
            UIManager.CreatePanel<ADTipPanel>(true, "storeFreeCoins_video");
        }
        else
        {
            UIManager.CreatePanel<TipPanel>(true, "No More ads Today!");
        }
    }

    public void Restore()
    {
        TJGA.Event("RestoreBuy");
        VELMENEX.DevKit.CallbackInfo info = new VELMENEX.DevKit.CallbackInfo();
        // Registers a handler for the 结束 event that receives the restored items. Any item whose
        // name matches the remove-ads product repeats the effects of a successful remove-ads
        // purchase.
        info.Add(VELMENEX.DevKit.EventType.结束, delegate (List<VELMENEX.DevKit.PlayerSetting.IAP.Data> list)
        {
            Debug.Log("list = " + list);
            foreach (VELMENEX.DevKit.PlayerSetting.IAP.Data d in list)
            {
                Debug.Log(d);
                if (d.name == Product._Remove_Ads.name)
                {
                    Player.Bo_NoAdv = true;
                    BannerAbt.Close();
                    if (PolyADSDK.AvidlyBannerDidRemoveCallback != null)
                    {
                        PolyADSDK.AvidlyBannerDidRemoveCallback("empty", null);
                    }
                    removeAD.gameObject.SetActive(!Player.Bo_NoAdv);
                    UIManager.CreatePanel<TipPanel>(true, "Remove ads succes!");
                }
            }
        });
        TJIAP.Restore(info);
    }

    /// <summary>
    /// Credits coins directly by item index. Index 1 has no effect, and index 0 uses the default of
    /// 10 animated coins. The coroutine starts before the coins are added, so its counter rolls up
    /// from the old total. For example, Pay(2) with 100 coins counts from 100 to 820.
    /// </summary>
    public void Pay(int index)
    {
        switch (index)
        {
            case 0:

                StartCoroutine(PlayCoinGetAni());
                Player.main.Coin += 240;
                break;

            case 1:

                break;

            case 2:

                StartCoroutine(PlayCoinGetAni(20));
                Player.main.Coin += 720;
                break;

            case 3:

                StartCoroutine(PlayCoinGetAni(30));
                Player.main.Coin += 1320;
                break;

            case 4:

                StartCoroutine(PlayCoinGetAni(40));
                Player.main.Coin += 2880;
                break;
            case 5:

                StartCoroutine(PlayCoinGetAni(40));
                Player.main.Coin += 6240;
                break;
            case 6:

                StartCoroutine(PlayCoinGetAni(40));
                Player.main.Coin += 18000;
                break;
        }
    }

    public void Buy(int cost, Button btn)
    {
        // Restores the previous button's coin image to full opacity, because a burst interrupted
        // mid-fade could leave it transparent.
        if (coinFactory != null)
        {
            coinFactory.GetComponent<Image>().DOKill(false);
            coinFactory.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        coinFactory = btn.gameObject.FindChild("coinFactory");
        var callBack = new VELMENEX.DevKit.CallbackInfo();
        // This default is kept when cost matches no case below.
        TJIAP.PurchaseType type = TJIAP.PurchaseType.noADs;
        switch (cost)
        {
            case -100:
                TJGA.Event("Shop_NoADs");
                TJGA.Purchase_Click("Shop_NoADs");
                type = TJIAP.PurchaseType.noADs;
                // Runs later, only when the store reports 成功. The banner is closed and the
                // remove-ads button hidden right away, without waiting for the panel to reopen.
                callBack.Add(VELMENEX.DevKit.EventType.成功, delegate
                {
                    //原本计划监听奖励到账，改为监听支付成功
                    TJGA.Purchase_Success("Shop_NoADs");
                    StartCoroutine(PlayCoinGetAni(40));
                    TJGA.Resource_Flows("Shop_NoADs", 0, 0);
                    Player.Bo_NoAdv = true;
                    BannerAbt.Close();
                    haveBuy = true;
                    removeAD.gameObject.SetActive(!Player.Bo_NoAdv);
                    UIManager.CreatePanel<TipPanel>(true, "Remove ads succes!");
                    if (PolyADSDK.AvidlyBannerDidRemoveCallback != null)
                    {
                        PolyADSDK.AvidlyBannerDidRemoveCallback("empty", null);
                    }
                });
                break;
            case 99:
                TJGA.Event("Shop_Coin240");
                TJGA.Purchase_Click("Shop_Coin240");
                type = TJIAP.PurchaseType._240coins;
                callBack.Add(VELMENEX.DevKit.EventType.成功, delegate
                {
                    //原本计划监听奖励到账，改为监听支付成功
                    TJGA.Purchase_Success("Shop_Coin240");
                    StartCoroutine(PlayCoinGetAni(40));
                    // Added after the coroutine has already captured the old total, so the
                    // on-screen counter animates the 240 gain.
                    Player.main.Coin += 240;
                    TJGA.Resource_Flows("Shop_Coin240", 240, 0);
                    haveBuy = true;
                });
                break;
            case 199:
                TJGA.Event("Shop_Sale");
                TJGA.Purchase_Click("Shop_Sale");
                // Code 199 maps to the 礼包 type and credits 500 coins. The click is logged as
                // Shop_Sale, while success and resource flow are logged as Shop_CoinGift.
                type = TJIAP.PurchaseType.礼包;
                callBack.Add(VELMENEX.DevKit.EventType.成功, delegate
                {
                                    //原本计划监听奖励到账，改为监听支付成功
                                    TJGA.Purchase_Success("Shop_CoinGift");
                                    StartCoroutine(PlayCoinGetAni(40));
                                    Player.main.Coin += 500;
                                    TJGA.Resource_Flows("Shop_CoinGift", 500, 0);
                                    haveBuy = true;
                });
                break;
            case 299:
                TJGA.Event("Shop_Coin720");
                TJGA.Purchase_Click("Shop_Coin720");
                type = TJIAP.PurchaseType._720coins;
                callBack.Add(VELMENEX.DevKit.EventType.成功, delegate
                {
                                    //原本计划监听奖励到账，改为监听支付成功
                                    TJGA.Purchase_Success("Shop_Coin720");
                                    StartCoroutine(PlayCoinGetAni(40));
                                    Player.main.Coin += 720;
                                    TJGA.Resource_Flows("Shop_Coin720", 720, 0);
                                    haveBuy = true;
                });
                break;
            case 499:
                TJGA.Event("Shop_Coin1320");
                TJGA.Purchase_Click("Shop_Coin1320");
                type = TJIAP.PurchaseType._1320coins;
                callBack.Add(VELMENEX.DevKit.EventType.成功, delegate
                {
                                    //原本计划监听奖励到账，改为监听支付成功
                                    TJGA.Purchase_Success("Shop_Coin1320");
                                    StartCoroutine(PlayCoinGetAni(40));
                                    Player.main.Coin += 1320;
                                    TJGA.Resource_Flows("Shop_Coin1320", 1320, 0);
                                    haveBuy = true;
                });
                break;
            case 999:
                TJGA.Event("Shop_Coin2880");
                TJGA.Purchase_Click("Shop_Coin2880");
                type = TJIAP.PurchaseType._2880coins;
                callBack.Add(VELMENEX.DevKit.EventType.成功, delegate
                {
                                    //原本计划监听奖励到账，改为监听支付成功
                                    TJGA.Purchase_Success("Shop_Coin2880");
                                    StartCoroutine(PlayCoinGetAni(40));
                                    Player.main.Coin += 2880;
                                    TJGA.Resource_Flows("Shop_Coin2880", 2880, 0);
                                    haveBuy = true;
                });
                break;
            case 1999:
                TJGA.Event("Shop_Coin6240");
                TJGA.Purchase_Click("Shop_Coin6240");
                type = TJIAP.PurchaseType._6240coins;
                callBack.Add(VELMENEX.DevKit.EventType.成功, delegate
                {
                                    //原本计划监听奖励到账，改为监听支付成功
                                    TJGA.Purchase_Success("Shop_Coin6240");
                                    StartCoroutine(PlayCoinGetAni(40));
                                    Player.main.Coin += 6240;
                                    TJGA.Resource_Flows("Shop_Coin6240", 6240, 0);
                                    haveBuy = true;
                });
                break;
            case 4999:
                TJGA.Event("Shop_Coin18000");
                TJGA.Purchase_Click("Shop_Coin18000");
                type = TJIAP.PurchaseType._18000coins;
                callBack.Add(VELMENEX.DevKit.EventType.成功, delegate
                {
                                    //原本计划监听奖励到账，改为监听支付成功
                                    TJGA.Purchase_Success("Shop_Coin18000");
                                    StartCoroutine(PlayCoinGetAni(40));
                                    Player.main.Coin += 18000;
                                    TJGA.Resource_Flows("Shop_Coin18000", 18000, 0);
                                    haveBuy = true;
                });
                break;
        }
        // Starts exactly one purchase per call, using whichever type the switch chose.
        TJIAP.Purchase(type, callBack);
    }

    protected override void OnOpen(params object[] showParams)
    {
    }

    public void ClosePanel(Action closeAct = null)
    {
        if (!canClose)
            return;


        // Shop_Quit is reported only when the shop closes within about three timer ticks of
        // opening.
        if (secondCount <= 3)
        {
            TJGA.Shop_Quit(secondCount);
        }

        SoundControl.Instance.PlaySound("close");
        canClose = false;
        ScaleRoot.DOKill(false);
        ScaleRoot.transform.DOMove(EndPoint.transform.position, 0.2f).OnComplete(delegate
        {
            if (closeAct != null)
                closeAct();
            HideSelf();
        });
        MaskBG.DOFade(0, 0.2f);

    }

    /// <summary>
    /// Fades the source button out, waits 0.1 s, then spawns coinNum copies of coinPrefab at
    /// coinFactory. Each coin scatters up to 0.5 units sideways and 1 unit vertically over 0.2 to
    /// 0.4 s. It then flies to coinTarget while shrinking to half scale over 0.4 to 0.8 s, and is
    /// destroyed when it arrives.
    /// </summary>
    public IEnumerator PlayCoinGetAni(int coinNum = 10)
    {
        // StartCoroutine runs this line right away, before the caller adds coins, so tempScore
        // holds the total from before the purchase.
        int tempScore = Player.main.Coin;
        coinFactory.GetComponent<Image>().DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.1f);

        SoundControl.Instance.PlaySound("purchase_complete1");
        int coinCount = 0;
        for (int i = 0; i < coinNum; i++)
        {
            GameObject coin = GameObject.Instantiate(coinPrefab);
            coin.gameObject.SetActive(true);
            coin.transform.AttachTo(transform);
            coin.transform.position = coinFactory.transform.position;
            Vector3 targetPos = coinFactory.transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-1f, 1f));
            coin.transform.DOMove(targetPos, UnityEngine.Random.Range(0.2f, 0.4f)).OnComplete(delegate
            {
                float time = UnityEngine.Random.Range(0.4f, 0.8f);
                // Every coin starts its own 0.4 s count tween on the shared tempScore after a 0.4
                // s delay. Overlapping tweens all head to the same end value, and each completion
                // writes the exact total and fades the button back in.
                DOTween.To(() => tempScore, x => tempScore = x, Player.main.Coin, 0.4f).SetEase(Ease.InCubic).OnUpdate(delegate
                {
                    CoinText.text = tempScore.ToString();
                }).OnComplete(delegate
                {
                    CoinText.text = Player.main.Coin.ToString();
                    coinFactory.GetComponent<Image>().DOFade(1, 0.2f);
                }).SetDelay(0.4f);
                coin.transform.DOScale(0.5f, time);
                coin.transform.DOMove(coinTarget.transform.position, time).OnComplete(delegate
                {
                    coinCount++;
                    // The pickup sound plays on every second arrival, so a 40-coin burst plays it
                    // 20 times.
                    if (coinCount % 2 == 0)
                    {
                        SoundControl.Instance.PlaySound("coinget");
                    }
                    UnityEngine.GameObject.Destroy(coin);
                });
            });
        }
    }
    protected override void OnClose(bool pushSelf)
    {
        base.OnClose(pushSelf);

        // If nothing was bought or claimed, and the dwnldHint_video limit check passes, a
        // reward-video offer opens as the shop closes.
        if (!haveBuy && NormetiaAbtConfig<RewardVideoAbt>.Get("dwnldHint_video").CheckdwnldMaxTimes())//如果没有支付和看广告领取奖励触发弹出奖励界面
        {
            UIManager.CreatePanel<ADTipPanel>(true, "dwnldHint_video");
        }
    }
}
