/*
 * Shows the level map: 120 level buttons, each with up to three stars read from PlayerPrefs, plus
 * coin and star counters and shortcuts to the shop, settings and the star reward panel. OnInit
 * builds the buttons and queues in needDoAni any stars just earned on the last played level.
 * OnOpen wires listeners, scrolls to the player's progress and, after 0.6 seconds, runs DoStarAni
 * to fly the queued stars into the star counter. OnClose removes the listeners and the pending
 * timer that OnOpen added. Scrolling hides list items far from view and shows the GoTop button
 * when the view is away from the progress position. PlayCoinGetAni plays a coin burst and holds
 * back coin updates until it ends.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelPanel : PanelLogic
{
    public LevelPanel() : base("LevelPanel") { }

    DictionaryEx<int, Button> btns;

    DictionaryEx<int, Text> texts;

    ScrollItem[] items;

    Text CoinText;

    Text StarText;

    Scrollbar ScrollbarVertical;

    GameObject StarEffect;

    GameObject Hand;

    Transform starTarget;

    float targetValue;

    Button goBtn;

    Color disabledColor;

    Button OpenGold;

    GameObject CoinPrefab;

    GameObject coinTarget;

    /// <summary>
    /// Star objects that SetStar hides for the level just played, waiting for DoStarAni to reveal
    /// them; the list is cleared after each run so they animate only once.
    /// </summary>
    List<GameObject> needDoAni;

    protected override void OnInit()
    {
        needDoAni = new List<GameObject>();

        Hand = gameObject.FindChild("Hand");

        CoinPrefab = gameObject.FindChild("CoinPrefab");

        coinTarget = gameObject.FindChild("CoinText");

        ScrollbarVertical = gameObject.FindChild<Scrollbar>("Scrollbar Vertical");

        btns = new DictionaryEx<int, Button>();

        texts = new DictionaryEx<int, Text>();

        // Only this colour's alpha is read, as the CanvasGroup alpha for the star rows of locked
        // levels.
        disabledColor = Color.white * 200 / 255;

        disabledColor.a = 0.5019608f;

        // Fills needDoAni as a side effect of SetStar; DoStarAni, scheduled in OnOpen, consumes
        // it.
        InitLevelState();

        if (!Player.main.CheckTodaySignInState())
        {
            UIManager.CreatePanel<SignInPanel>(true);
        }

        // The guide is shown only the first time the player is found with 10 or more stars;
        // setting Guide3 to 1 also makes OpenGold visible in OnOpen.
        if (PlayerPrefs.GetInt("Guide3", 0) == 0 && Player.main.Star >= 10)
        {
            PlayerPrefs.SetInt("Guide3", 1);
            UIManager.CreatePanel<GuidePanel>(true, 2);
        }
    }

    protected override void OnClose(bool pushSelf)
    {
        base.OnClose(pushSelf);
        // Each removal pairs with a registration in OnOpen, so reopening does not stack listeners;
        // destroying the timer keeps DoStarAni from running after close.
        Player.main.starChange.RemoveCalls(onStarChange);
        Player.main.coinChange.RemoveCalls(onCoinChange);
        ScrollbarVertical.onValueChanged.RemoveListener(OnValueChange);
        TimerManager.Destroy("DelayDoStarAni");
    }

    protected override void OnOpen(params object[] showParams)
    {
        StarEffect = gameObject.FindChild("StarEffect");

        OpenGold = gameObject.FindChild<Button>("OpenGold");

        starTarget = gameObject.FindChild<Transform>("StarTarget");

        goBtn = gameObject.FindChild<Button>("GoTop");

        BindButton(OpenGold, () =>
        {
            // With fewer than 10 stars a tip gives the shortfall, e.g. 7 stars gives Need more 3
            // stars!. Either way the hand hint is marked seen and hidden, so OnOpen does not show
            // it again.
            if (Player.main.Star >= 10)
            {
                UIManager.CreatePanel<GoldRewardPanel>(true);
            }
            else
            {
                UIManager.CreatePanel<TipPanel>(true, "Need more " + (10 - Player.main.Star) + " stars!");
            }

            SoundControl.Instance.PlaySound("open");
            PlayerPrefs.SetInt("hand", 1);
            Hand.SetActive(false);

        }, UIBase.ButtonAniType.shake, true);

        CoinText = gameObject.FindChild<Text>("CoinText");

        StarText = gameObject.FindChild<Text>("StarText");

        Player.main.coinChange.AppendCalls(onCoinChange);

        // Called once directly so the counter is filled before any coin change event arrives.
        onCoinChange(null);

        Player.main.starChange.AppendCalls(onStarChange);

        // Starts below the real total by the stars just earned; DoStarAni adds one as each star
        // effect lands, so it ends at Player.main.Star.
        StarText.text = (Player.main.Star - GamePanel.getStarCount).ToString();

        BindButton("AddCoinBtn", () =>
        {
            TJGA.Resource_Sink("LevelPanelAddCoinBtn");

            UIManager.CreatePanel<ShopPanel>(true);

            SoundControl.Instance.PlaySound("open");

        }, UIBase.ButtonAniType.shake, false, false);

        BindButton("OpenSetting", () =>
        {
            UIManager.CreatePanel<SettingPanel>(true);

            SoundControl.Instance.PlaySound("open");

        }, UIBase.ButtonAniType.shake, false, false);

        // MaxLevel is integer-divided by 5 before the float division, e.g. MaxLevel 37 gives 7 /
        // 24 - 0.05 ≈ 0.2417; this value is both the starting scroll position and where GoTop
        // returns.
        targetValue = Player.main.MaxLevel / 5 / 24f - 0.05f;

        ScrollbarVertical.value = targetValue;

        ScrollbarVertical.onValueChanged.AddListener(OnValueChange);

        items = gameObject.FindChild<Transform>("Content").GetComponentsInChildren<ScrollItem>(true);

        TimerManager.AddDelayTimer("DelayDoStarAni", 0.6f, args =>
        {
            DoStarAni();

        }, new object[] { });

        OpenGold.gameObject.SetActive(PlayerPrefs.GetInt("Guide3", 0) == 1);

        if (PlayerPrefs.GetInt("Guide3", 0) == 1 && PlayerPrefs.GetInt("hand", 0) == 0)
        {
            Hand.SetActive(true);
        }

        // Run by hand because the scrollbar value was set before the listener was added.
        OnValueChange(targetValue);

        BindButton(goBtn, GoTop, UIBase.ButtonAniType.shake, true);
    }

    private void GoTop()
    {
        // Tweens a local copy over 0.4 s and writes it into the scrollbar on each update, which
        // fires OnValueChange so item visibility and the GoTop button follow the motion.
        var tempValue = ScrollbarVertical.value;

        DOTween.To(() => tempValue, x => tempValue = x, targetValue, 0.4f).SetEase(Ease.InCubic).OnUpdate(() =>
        {
            ScrollbarVertical.value = tempValue;
        });
    }

    void DoStarAni()
    {
        // Each queued star starts 0.2 s after the previous one. It pops to 0.6 scale in 0.3 s,
        // then spawns a copy of StarEffect that waits 0.4 s and flies for 0.8 s to starTarget,
        // where it adds one to StarText and is destroyed. Meanwhile the star settles to 0.5 scale.
        if (needDoAni.Count > 0)
        {
            var index = 0;

            foreach (var star in needDoAni)
            {
                star.transform.localScale = Vector3.zero;

                star.gameObject.SetActive(true);

                star.transform.DOScale(Vector3.one * 0.6f, 0.3f).OnComplete(() =>
                {
                    var stareff = GameObject.Instantiate(StarEffect, star.transform.position, Quaternion.identity);

                    stareff.transform.SetParent(transform);
                    stareff.transform.localScale = Vector3.one;
                    stareff.SetActive(true);

                    stareff.transform.DOMove(starTarget.position, 0.8f).SetDelay(0.4f).OnComplete(() =>
                    {
                        SoundControl.Instance.PlaySound("StarInBar");

                        StarText.text = (StarText.text.IntParse(0) + 1).ToString();

                        GameObject.Destroy(stareff);
                    });


                    star.transform.DOScale(Vector3.one * 0.5f, 0.1f);

                }).SetDelay(index * 0.2f).OnStart(() =>
                {
                    SoundControl.Instance.PlaySound("starget");
                });

                index++;
            }

            // Cleared at once; the tweens already hold their own star references.
            needDoAni.Clear();
        }
    }

    void OnValueChange(float value)
    {
        float v;

        // An item stays active only while its world y is strictly between -15 and 15.
        for (int i = 0; i < items.Length; i++)
        {
            v = items[i].transform.position.y;

            items[i].gameObject.SetActive(v > -15 && v < 15);
        }

        // GoTop appears once the view is more than 0.1 from targetValue in either direction, e.g.
        // with targetValue 0.24 it shows below 0.14 or above 0.34.
        goBtn.gameObject.SetActive(value < targetValue - 0.1f || value > (targetValue + 0.1f));
    }

    void InitLevelState()
    {
        // Buttons L1..L120 are keyed by level number 1..120. Level n is playable and fully opaque
        // when MaxLevel >= n; otherwise its stars are drawn at disabledColor.a.
        for (int i = 0; i < 120; i++)
        {
            btns.Add(i + 1, gameObject.FindChild<Button>("L" + (i + 1)));

            texts.Add(i + 1, btns[i + 1].transform.parent.FindChild<Text>("Image (2)"));

            btns[i + 1].interactable = Player.main.MaxLevel > i;

            // Copied on each pass because all closures share the for variable i; capturing i would
            // give every button the loop's final value.
            var levelIndex = i + 1;

            BindButton(btns[i + 1], () =>
            {
                StartGame(levelIndex);

            }, UIBase.ButtonAniType.shake, true);

            var root = btns[i + 1].transform.parent.FindChild<Transform>("StarRoot");

            if (Player.main.MaxLevel > i)
            {
                root.GetComponent<CanvasGroup>().alpha = 1;

                texts[i + 1].color = Color.white;
            }
            else
            {
                root.GetComponent<CanvasGroup>().alpha = disabledColor.a;
            }

            SetStar(root, i + 1);
        }
    }

    void onCoinChange(params object[] args)
    {
        CoinText.text = Player.main.Coin.ToString();
    }

    void onStarChange(params object[] args)
    {
        StarText.text = Player.main.Star.ToString();
    }


    /// <summary>
    /// Counts the keys LevelStar{level}:0 to :2 that are set to 1, so the count is 0 to 3.
    /// </summary>
    void SetStar(Transform starRoot, int level)
    {
        var starCount = 0;

        for (int i = 0; i < 3; i++)
        {
            if (PlayerPrefs.GetInt("LevelStar" + level + ":" + i, 0) == 1)
            {
                starCount++;
            }
        }

        for (int i = 0; i < 3; i++)
        {
            // For the level just played, stars earned before this run show at once and the new
            // ones stay hidden and are queued. Example: starCount 3 and getStarCount 2 show Star1,
            // hide Star2 and Star3, and queue both for DoStarAni.
            if (level == GamePanel.levelID)
            {
                starRoot.Find("Star" + (i + 1)).gameObject.SetActive(starCount - GamePanel.getStarCount > i);

                if (starCount - GamePanel.getStarCount <= i && starCount > i)
                {
                    needDoAni.Add(starRoot.Find("Star" + (i + 1)).gameObject);
                }
            }
            else
            {
                starRoot.Find("Star" + (i + 1)).gameObject.SetActive(starCount > i);
            }

        }
    }

    void StartGame(int level)
    {
        // The loading panel runs this once its clouds have closed, so the game panel is created
        // and this panel hidden behind them.
        System.Action onAllAnimateEnd = () =>
        {
            UIManager.CreatePanel<GamePanel>(true, level);

            HideSelf();
        };

        UIManager.CreatePanel<LoadingPanel>(true, onAllAnimateEnd);

        SoundControl.Instance.PlaySound("start");
    }

    public void ShowVideoGet(Vector3 startPos)
    {
        StartCoroutine(PlayCoinGetAni(startPos));
    }

    public IEnumerator PlayCoinGetAni(Vector3 startPos)
    {
        // Coin change events are ignored while the animation runs, so the counter counts up from
        // tempScore instead of jumping. The listener is restored when the tenth count-up tween
        // completes, and coinAdded keeps it from being added twice.
        Player.main.coinChange.RemoveCalls(onCoinChange);

        int tempScore = Player.main.Coin;

        Debug.Log("tempScore:" + tempScore);

        yield return new WaitForSeconds(0.1f);

        bool coinAdded = false;

        int coinCount = 0;
        int count = 0;

        SoundControl.Instance.PlaySound("purchase_complete");

        // Ten coins start at startPos and scatter within ±0.5 x and ±1 y over 0.2–0.4 s. They then
        // shrink to 0.5 and fly to the coin counter over 0.4–0.8 s, and each is destroyed on
        // arrival.
        for (int i = 0; i < 10; i++)
        {
            var obj = GameObject.Instantiate(CoinPrefab);

            obj.gameObject.SetActive(true);

            obj.transform.AttachTo(transform);

            obj.transform.position = startPos;

            var des = startPos + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-1.0f, 1.0f));

            obj.GetComponent<RectTransform>().DOMove(des, Random.Range(0.2f, 0.4f)).OnComplete(() =>
            {
                float during = Random.Range(0.4f, 0.8f);

                // Each coin tweens the shown number from the current display toward Coin; the
                // display is settled to the real Coin once the tenth tween completes.
                DOTween.To(() => tempScore, x => tempScore = x, Player.main.Coin, 0.4f).SetEase(Ease.InCubic).OnUpdate(() =>
                {
                    CoinText.text = tempScore.ToString();

                }).SetDelay(0.4f).OnComplete(() =>
                {
                    count++;

                    if (!coinAdded && count == 10)
                    {
                        TJGA.Resource_Flows("SkipLevel", 20, 0);

                        CoinText.text = Player.main.Coin.ToString();

                        coinAdded = true;

                        Player.main.coinChange.AppendCalls(onCoinChange);
                    }
                });

                obj.transform.DOScale(0.5f, during);

                obj.transform.DOMove(coinTarget.transform.position, during).OnComplete(() =>
                {
                    coinCount++;

                    GameObject.Destroy(obj);

                    SoundControl.Instance.PlaySound("coinget");
                });
            });
        }
    }
}
