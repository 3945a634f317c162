/*
 * Drives a seven-day sign-in panel. OnInit finds the child widgets and plays the opening fade and
 * scale. It then binds the buttons, marks each slot as signed, signable or locked through
 * CheckDayState, and hooks the coin and star labels to Player.main change events. Pressing Open
 * calls Sign on the signable slot; Sign asks Player.main.SignIn for the day count, pays that day's
 * reward and starts the fly-in animations. ADExtra pays the same reward again for lastIndex and
 * reads the factory fields that Sign's callback sets, so it relies on that callback having run.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SignInPanel : PanelLogic
{

    /// <summary>
    /// These are the day slot roots, index 0 to 6, filled in OnInit.
    /// </summary>
    private GameObject[] signRoot;
    /// <summary>
    /// True when Player.main reports today as already signed; OnInit uses it to show either Open or
    /// CloseBtn.
    /// </summary>
    private bool signState;
    CanvasGroup CG;
    Transform Tran_Board;
    Button Open;
    /// <summary>
    /// This is the slot whose state is canSign. It stays null when today is already signed, which
    /// is also when Open is hidden.
    /// </summary>
    GameObject activeRoot;
    Button CloseBtn;
    Text CoinText;
    Text StarText;
    Button Btn_ReSpin;
    Button CancelReSpin;
    /// <summary>
    /// These are the reward source points inside the slot being signed. Sign's callback sets them,
    /// and the animation coroutines read them.
    /// </summary>
    GameObject coinFactory;
    GameObject coinPrefab;
    GameObject coinTarget;
    GameObject starFactory;
    GameObject starFactory2;
    GameObject starPrefab;
    GameObject starTarget;

    private enum DayState
    {
        signed = 0, //已经签到
        canSign, //可以签到
        canNotSign //不能签到
    }

    public SignInPanel() : base("SignInPanel")
    {

    }

    protected override void OnInit()
    {
        starTarget = Extensions.FindChild(gameObject, "starTarget");
        starPrefab = Extensions.FindChild(gameObject, "StarPrefab");
        coinTarget = Extensions.FindChild(gameObject, "coinTarget");
        Btn_ReSpin = Extensions.FindChild<Button>(gameObject, "Btn_ReSpin");
        CancelReSpin = Extensions.FindChild<Button>(gameObject, "CancelReSpin");

        CG = Extensions.FindChild<CanvasGroup>(gameObject, "CG");
        Tran_Board = Extensions.FindChild<Transform>(gameObject, "BG");
        coinPrefab = Extensions.FindChild(gameObject, "CoinPrefab");
        // The board starts at zero scale and the group fully transparent, then both tween in over
        // 0.2 s. SetUpdate(true) runs the tweens on unscaled time, so they play even when
        // Time.timeScale is 0.
        Tran_Board.localScale = Vector3.zero;
        CG.DOKill();
        CG.alpha = 0;
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        Tran_Board.DOScale(1, 0.2f).SetUpdate(true).SetEase(Ease.OutExpo);
        Open = Extensions.FindChild<Button>(gameObject, "Open");
        CloseBtn = Extensions.FindChild<Button>(gameObject, "CloseBtn");
        // Closing reverses the opening tween and hides the panel only when the scale-out
        // completes; DOKill first stops any fade still running.
        BindButton(CloseBtn,
                () =>
                {
                    CG.DOKill();
                    CG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InExpo);
                    Tran_Board.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        HideSelf();
                    });
                }, ButtonAniType.shake, playSound: 118);
        BindButton(Btn_ReSpin,
        () =>
        {
            // A re-spin press is passed to the RewardVideoAbt config entry keyed
            // dailyDouble_video.
            NormetiaAbtConfig<RewardVideoAbt>.Get("dailyDouble_video").CheckAndShowDailyDouble("dailyDouble_video");

        }, ButtonAniType.shake, playSound: 118);

        BindButton(CancelReSpin,
        () =>
        {
            CG.DOKill();
            CG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InExpo);
            Tran_Board.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
            {
                HideSelf();
            });

        }, ButtonAniType.shake, playSound: 118);


        signRoot = new GameObject[7];

        // Exactly one of Open and CloseBtn is visible: Open before today's sign-in and CloseBtn
        // after it.
        signState = Player.main.CheckTodaySignInState();
        Open.gameObject.SetActive(!signState);
        CloseBtn.gameObject.SetActive(signState);
        for (int i = 0; i < signRoot.Length; i++)
        {
            // Slot i is found under the name built from i + 1. Its HasGet child marks a collected
            // day, and its Get child marks the day that can be taken now.
            signRoot[i] = Extensions.FindChild(gameObject, UtilTools.StringBuilder(i + 1));
            GameObject root = signRoot[i];
            SignInPanel.DayState state = CheckDayState(i);
            root.FindChild("HasGet").SetActive(state == SignInPanel.DayState.signed);
            if (state == DayState.canSign)
                activeRoot = root;
            root.FindChild("Get").SetActive(state == DayState.canSign);
        }

        BindButton(Open, () =>
        {
            Sign(activeRoot);
        }, ButtonAniType.shake, playSound: 118);
        CoinText = Extensions.FindChild<Text>(gameObject, "CoinText");
        StarText = Extensions.FindChild<Text>(gameObject, "StarText");
        // Each handler is subscribed and then called once with null, so the labels show the
        // current totals straight away; the handlers ignore their argument.
        Player.main.coinChange.AppendCalls(onCoinChange);
        onCoinChange(null);
        Player.main.starChange.AppendCalls(onStarChange);
        onStarChange(null);
    }
    public void ADExtra()
    {
        // Repeats Sign's reward table for the last signed index, so lastIndex 0 pays 500 coins and
        // 20 stars. It then swaps the re-spin choices for CloseBtn.
        switch (lastIndex)
        {
            case 1:
                StartCoroutine(PlayCoinGetAni());
                Player.main.Coin += 100;
                break;
            case 2:
                StartCoroutine(PlayCoinGetAni());
                Player.main.Coin += 150;
                break;
            case 3:
                StartCoroutine(PlayStarGetAni());
                Player.main.Star += 10;
                break;
            case 4:
                StartCoroutine(PlayCoinGetAni());
                Player.main.Coin += 250;
                break;
            case 5:
                StartCoroutine(PlayCoinGetAni());
                Player.main.Coin += 350;
                break;
            case 6:
                StartCoroutine(PlayStarGetAni());
                Player.main.Star += 15;
                break;
            case 0:
                StartCoroutine(PlayStarGetAni());
                StartCoroutine(PlayCoinGetAni());
                Player.main.Coin += 500;
                Player.main.Star += 20;
                break;
        }
        Btn_ReSpin.gameObject.SetActive(false);
        CancelReSpin.gameObject.SetActive(false);
        CloseBtn.gameObject.SetActive(true);
    }
    int lastIndex;
    GameObject lastRoot;
    private void Sign(GameObject root)
    {
        lastRoot = root;
        Open.gameObject.SetActive(false);
        Btn_ReSpin.gameObject.SetActive(true);
        CancelReSpin.gameObject.SetActive(true);
        Player.main.SignIn((int days) =>
        {
            // days % 7 picks the reward. Day 3 gives 10 stars, and day 7 gives 7 % 7 = 0, the
            // combined reward of 500 coins and 20 stars.
            int index = days % 7;//days为签到的天数
            lastIndex = index;
            // The factories must be found before any coroutine starts, because each coroutine
            // reads them before its first yield.
            coinFactory = root.FindChild("CoinFactory");
            starFactory2 = root.FindChild("StarFactory2");
            starFactory = root.FindChild("StarFactory");
            switch (index)
            {
                // StartCoroutine runs a coroutine up to its first yield at once. Its counter
                // therefore captures the total from before the reward is added on the next line,
                // and later tweens up to the new value.
                case 1:
                    StartCoroutine(PlayCoinGetAni());
                    Player.main.Coin += 100;
                    break;
                case 2:
                    StartCoroutine(PlayCoinGetAni());
                    Player.main.Coin += 150;
                    break;
                case 3:
                    StartCoroutine(PlayStarGetAni());
                    Player.main.Star += 10;
                    break;
                case 4:
                    StartCoroutine(PlayCoinGetAni());
                    Player.main.Coin += 250;
                    break;
                case 5:
                    StartCoroutine(PlayCoinGetAni());
                    Player.main.Coin += 350;
                    break;
                case 6:
                    StartCoroutine(PlayStarGetAni());
                    Player.main.Star += 15;
                    break;
                case 0:
                    StartCoroutine(PlayStarGetAni());
                    StartCoroutine(PlayCoinGetAni());
                    Player.main.Coin += 500;
                    Player.main.Star += 20;
                    break;
            }

            // The slot switches to collected once the reward has been paid.
            root.FindChild("HasGet").SetActive(true);
            root.FindChild("Get").SetActive(false);
        });

    }
    /// <summary>
    /// Before today is signed, slot state is judged against SignDay % 7. For example, with SignDay 9
    /// and today not yet signed, 9 % 7 = 2: slots 0 and 1 are signed and slot 2 is signable.
    /// </summary>
    private SignInPanel.DayState CheckDayState(int index)
    {
        // In the signed branch with SignDay 9, (9 - 1) % 7 + 1 = 2, so slots 0 and 1 show as
        // signed. With SignDay 14 the bound is 7, so all seven slots show as signed.
        if (Player.main.CheckTodaySignInState() == false) //今天还没签到过(可以签到)
        {
            if (index == Player.main.SignDay % 7)
                return SignInPanel.DayState.canSign;
            else if (index < Player.main.SignDay % 7)
                return SignInPanel.DayState.signed;
            else
                return SignInPanel.DayState.canNotSign;
        }
        else //今天已经签到过了
        {
            // Once today is signed, the slot just taken falls below the day's place in its week
            // (1 to 7), so on the seventh day all seven show as signed.
            if (index < (Player.main.SignDay - 1) % 7 + 1)
                return SignInPanel.DayState.signed;
            else
                return SignInPanel.DayState.canNotSign;
        }
    }

    /// <summary>
    /// 获取今天的天数 1几
    /// </summary>
    private int GetToDay()
    {
        // Returns the 1-based day of the current week. For SignDay 9 that is 9 % 7 + 1 = 3 before
        // signing and (9 - 1) % 7 + 1 = 2 after signing.
        int index = Player.main.SignDay % 7;
        if (Player.main.CheckTodaySignInState() == false)
            return index + 1;
        else
            return (Player.main.SignDay - 1) % 7 + 1;
    }

    protected override void OnOpen(object[] showParams)
    {
        // Open sets isShowing before it calls OnOpen, so this call takes Open's OnRefresh branch.
        // It re-activates the object and calls UIManager.OnPanelOpenFunc, which the outer Open
        // then calls again.
        base.Open(showParams);
    }

    protected override void OnClose(bool pushSelf)
    {

    }
    private void onCoinChange(object[] args)
    {
        CoinText.text = Player.main.Coin.ToString();

    }

    private void onStarChange(object[] args)
    {
        StarText.text = Player.main.Star.ToString();
    }
    /// <summary>
    /// coinNum is the number of coins spawned. Each coin bursts to a random point within ±0.5 x and
    /// ±1 y, then flies to coinTarget at half scale.
    /// </summary>
    public System.Collections.IEnumerator PlayCoinGetAni(int coinNum = 10)
    {
        // This value is read before the reward is added when the coroutine starts from Sign or
        // ADExtra. Each coin's counter tween animates this shared value up to Player.main.Coin.
        int tempScore = Player.main.Coin;
        Debug.Log("tempScore:" + tempScore);
        // The source image fades out while the coins spawn, and it fades back in when a counter
        // tween completes.
        coinFactory.GetComponent<Image>().DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.1f);

        SoundControl.Instance.PlaySound("purchase_complete");
        int coinCount = 0;
        for (int i = 0; i < coinNum; i++)
        {
            var obj = GameObject.Instantiate(coinPrefab);
            obj.gameObject.SetActive(true);
            Extensions.AttachTo(obj.transform, transform);
            obj.transform.position = coinFactory.transform.position;
            var movePos = coinFactory.transform.position +
                new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-1f, 1f));
            // A coin bursts out in 0.2 to 0.4 s and then flies for 0.4 to 0.8 s, so it lands 0.6
            // to 1.2 s after spawning. Its counter tween starts 0.4 s after the burst and ends 0.8
            // s after it.
            obj.GetComponent<RectTransform>().DOMove(movePos, UnityEngine.Random.Range(0.2f, 0.4f)).OnComplete(() =>
            {
                var moveTime = UnityEngine.Random.Range(0.4f, 0.8f);
                // Every coin starts its own counter tween on the same tempScore, so the label
                // keeps rising toward the current total. Each completion writes the exact total.
                DOTween.To(() => tempScore, x => tempScore = x, Player.main.Coin, 0.4f).SetEase(Ease.OutCirc)
                   .OnUpdate(() =>
                   {
                       this.CoinText.text = tempScore.ToString();
                   }).SetDelay(0.4f).OnComplete(() =>
                    {
                        this.CoinText.text = Player.main.Coin.ToString();
                        coinFactory.GetComponent<Image>().DOFade(1, 0.2f);
                    });

                obj.transform.DOScale(0.5f, moveTime);
                // Reaching coinTarget destroys the clone and plays one pickup sound for that coin.
                obj.transform.DOMove(coinTarget.transform.position, moveTime).OnComplete(() =>
                {
                    coinCount++;
                    GameObject.Destroy(obj);
                    SoundControl.Instance.PlaySound("coinget");
                });
            });
        }

    }

    //星星点几个播放几次音效
    public System.Collections.IEnumerator PlayStarGetAni(int starNum = 10)
    {
        // Unlike the coin version, the purchase sound plays before the delay, and both star
        // factory images are faded.
        SoundControl.Instance.PlaySound("purchase_complete");
        int tempScore = Player.main.Star;
        Debug.Log("tempScore:" + tempScore);
        starFactory.GetComponent<Image>().DOFade(0, 0.2f);
        starFactory2.GetComponent<Image>().DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.1f);

        int starCount = 0;
        for (int i = 0; i < starNum; i++)
        {
            var obj = GameObject.Instantiate(starPrefab);
            obj.gameObject.SetActive(true);
            Extensions.AttachTo(obj.transform, transform);
            obj.transform.position = starFactory.transform.position;
            var movePos = starFactory.transform.position +
                new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-1f, 1f));
            obj.GetComponent<RectTransform>().DOMove(movePos, UnityEngine.Random.Range(0.2f, 0.4f)).OnComplete(() =>
            {
                var moveTime = UnityEngine.Random.Range(0.4f, 0.8f);
                // Uses the same counter scheme as the coins, driving StarText toward
                // Player.main.Star.
                DOTween.To(() => tempScore, x => tempScore = x, Player.main.Star, 0.4f).SetEase(Ease.OutCirc)
                   .OnUpdate(() =>
                   {
                       this.StarText.text = tempScore.ToString();
                   }).SetDelay(0.4f).OnComplete(() =>
                    {
                        this.StarText.text = Player.main.Star.ToString();
                        starFactory.GetComponent<Image>().DOFade(1, 0.2f);
                        starFactory2.GetComponent<Image>().DOFade(1, 0.2f);
                    });

                obj.transform.DOScale(0.5f, moveTime);
                obj.transform.DOMove(starTarget.transform.position, moveTime).OnComplete(() =>
                {
                    starCount++;
                    GameObject.Destroy(obj);
                    SoundControl.Instance.PlaySound("StarInBar");
                });
            });
        }

    }



}
