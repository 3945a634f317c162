/*
 * Runs a coin-stake slot reel reward. The player picks a stake with a slider, up to 500 coins and
 * capped by the coins they hold, then pays it plus 10 stars while three reels spin to random
 * multipliers whose sum scales the payout. OnOpen wires the UI and resets the reels. Spin starts
 * the IESpin coroutine, which deducts the cost, animates the reels to the multipliers drawn by
 * GetRandom1 and GetRandom23, and writes their sum to TotleRate. After that, either a single video
 * respin is offered or GetCoin pays stake times sum, and PlayCoinGetAni flies coins to the counter
 * and closes the panel once the last one lands. sliderValue and TargetGold carry the stake and the
 * results between these steps.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class GoldRewardPanel : PanelLogic
{
    public CanvasGroup CG;
    public Transform[] Tran_Reward;
    public Text[] Text_Reward;

    Button Btn_ReSpin;
    Button CancelReSpin;
    public GameObject Btn_Spin;

    public Transform Tran_Board;
    public Transform[] Tran_Coins;

    /// <summary>
    /// Set true while reels 0–2 spin, cleared when reel 2 lands.
    /// </summary>
    bool Bo_Rolling = false;
    /// <summary>
    /// Seconds one reel takes to travel one full step from y 1 to y -1; half of it is used for the
    /// first drop and for the final landing.
    /// </summary>
    float RollRate = 0.2f;
    /// <summary>
    /// Final multipliers of reels 0–2; slot 0 must be filled before GetRandom23 runs, because its
    /// odds depend on it.
    /// </summary>
    float[] TargetGold = new float[3];
    RectTransform Ganzi;
   
    Text StarText;

    public Text[] inputs;
    Color redColor;
    Color greenColor;
    int maxGold;
    Text TotleRate;
    Slider _slider;

    GameObject coinPrefab;
    Text CoinText;
    Transform coinTarget;
    GameObject lockImage;

    GameObject Stars1;
    GameObject Stars2;

    Transform CoinInput;
    Transform CoinInputEff;
    Transform CoinInputTarget1;
    Transform CoinInputTarget;
    Text CostStarText;
    Text CostCoinText;
    Text CoinGet;
    CanvasGroup TextRoot;
    /// <summary>
    /// Allows a single respin offer per opening; set in OnOpen, cleared once the offer is shown.
    /// </summary>
    bool canrespin;

    Transform coinFactory1;
    Transform coinFactory2;

    public GoldRewardPanel() : base("GoldRewardPanel")
    {
    }

    protected override void OnOpen(object[] showParams)
    {
        base.OnOpen(showParams);
        // Reset on each opening so a new respin offer is possible.
        canrespin = true;
        BindButton("Close", CloseScene, UIBase.ButtonAniType.shake, false, false, 118);

        Btn_ReSpin = gameObject.FindChild<Button>("Btn_ReSpin");
        CancelReSpin = gameObject.FindChild<Button>("CancelReSpin");
        TextRoot = gameObject.FindChild<CanvasGroup>("TextRoot");
        CoinGet = gameObject.FindChild<Text>("CoinGet");
        CostCoinText = gameObject.FindChild<Text>("CostCoinText");
        CostStarText = gameObject.FindChild<Text>("CostStarText");
        CoinInputEff = gameObject.FindChild<Transform>("CoinInputEff");
        TotleRate = gameObject.FindChild<Text>("TotleRate");
        CoinInput = gameObject.FindChild<Transform>("CoinInput");
        Stars1 = gameObject.FindChild("Stars1");
        Stars2 = gameObject.FindChild("Stars2");
        CoinInputTarget = gameObject.FindChild<Transform>("CoinInputTarget");
        CoinInputTarget1 = gameObject.FindChild<Transform>("CoinInputTarget1");
        StarText = gameObject.FindChild<Text>("StarText");
        CoinText = gameObject.FindChild<Text>("CoinText");
        lockImage = gameObject.FindChild("LockImage");
        CoinText.text = Player.main.Coin.ToString();
        coinTarget = gameObject.FindChild<Transform>("CoinTarget");
        coinPrefab = gameObject.FindChild("CoinPrefab");
        coinFactory1 = gameObject.FindChild<Transform>("CoinFactory1");
        coinFactory2 = gameObject.FindChild<Transform>("CoinFactory2");

        redColor = new Color(231 / 255F, 0 / 255F, 0 / 255F);
        greenColor = new Color(0 / 255F, 231 / 255F, 0 / 255F);
        // Stake ceiling; OnValueChanged shows the stake as three digits, so it must stay below
        // 1000, and IESpin only locks reel 0 when it is exactly 500.
        maxGold = 500;
        _slider = gameObject.FindChild<Slider>("Slider");



        Tran_Board = gameObject.FindChild<Transform>("GoldReward");
        // The board starts collapsed and transparent; SetUpdate(true) makes the opening tweens run
        // on unscaled time, so they play even when timeScale is 0.
        Tran_Board.localScale = Vector3.zero;
        CG = Tran_Board.GetComponent<CanvasGroup>();
        // Stops any fade still running on the group before its alpha is reset.
        CG.DOKill();
        CG.alpha = 0;
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        Tran_Board.DOScale(1, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);

        BindButton(Btn_ReSpin, Respin, UIBase.ButtonAniType.shake);
        BindButton(CancelReSpin, GetCoin, UIBase.ButtonAniType.shake);

        Ganzi = gameObject.FindChild<RectTransform>("Ganzi");

        Btn_Spin = gameObject.FindChild("Btn_Spin");
        BindButton(Btn_Spin.GetComponent<Button>(), () => { Spin(true); });

        Tran_Reward = new Transform[6];
        Text_Reward = new Text[6];
        inputs = new Text[3];
        lockImage.SetActive(false);
        for (int i = 0; i < Tran_Reward.Length; i++)
        {
            Tran_Reward[i] = gameObject.FindChild<Transform>("IR" + (i + 1));
            Text_Reward[i] = gameObject.FindChild<Text>("TR" + (i + 1));
        }

        Btn_Spin.SetActive(true);

        // Main reels 0–2 sit in view at y 0 showing the red x1.0.
        for (int i = 0; i < 3; i++)
        {
            Tran_Reward[i].SetLocalPositionY(0);
            Text_Reward[i].text = CheckRed("x" + 1f.ToString("0.0"));
        }
        // Companion reels 3–5 wait above at y 1 with random labels.
        for (int i = 3; i < 6; i++)
        {
            Tran_Reward[i].SetLocalPositionY(1);
            Text_Reward[i].text = CheckRed("x" + UnityEngine.Random.Range(0.1f, 1.5f).ToString("0.0"));
        }

        for (int i = 0; i < 3; i++)
        {
            inputs[i] = gameObject.FindChild<Text>("Input" + (i + 1));
        }
        _slider.onValueChanged.AddListener(OnValueChanged);
        // Calling with 0 shows 000 and disables the spin button until a stake is chosen.
        OnValueChanged(0);

        // The star label follows star changes; Close removes this callback, so the two calls stay
        // paired.
        Player.main.starChange.AppendCalls(onStarChange);
        onStarChange(null);
    }

    void InitCoinInputEff()
    {
        // The insert sprite restarts tiny at the visible coin's position and that coin is hidden,
        // so the sprite appears to be the inserted coin.
        CoinInputEff.localScale = 0.01f * Vector3.one;
        CoinInputEff.position = CoinInput.position;
        CoinInputEff.gameObject.SetActive(true);
        CoinInput.gameObject.SetActive(false);
    }

    void onStarChange(object[] args){
        StarText.text = Player.main.Star.ToString();
    }

    public override void Close(bool pushSelf = true)
    {
        base.Close(pushSelf);
        Player.main.starChange.RemoveCalls(onStarChange);
    }

    public void CloseScene()
    {
        SoundControl.Instance.PlaySound("close", 1.0f);
        Tran_Board.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
        CG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(()=>{
            HideSelf();
        });
    }

    void OnEnable ()
    {
	}

    public void Spin(bool needCost)
    {
        StartCoroutine(IESpin(needCost));
    }

    void OnValueChanged(float value)
    {
        // Example: value 0.57 gives 285; with only 120 coins, 0.5 gives 250, which is capped to
        // 120, and the slider is moved back to 0.24 so the handle matches the stake.
        int temp = (int)(maxGold * value);
        if (temp > Player.main.Coin)
        {
            temp = Player.main.Coin;
            _slider.value = temp / (float)maxGold;
            value = _slider.value;
        }

        // A zero stake cannot be spun.
        Btn_Spin.GetComponent<Button>().interactable = value == 0 ? false : true;

        // Split into hundreds, tens and units digits: 285 gives 2, 8 and 5.
        inputs[2].text = UtilTools.StringBuilder(temp % 10);
        inputs[0].text = UtilTools.StringBuilder(temp / 100);
        inputs[1].text = UtilTools.StringBuilder((temp / 10) % 10);

        // Only a full stake of 500 turns the digits green and shows the lock; IESpin then pins
        // reel 0 at x1.0.
        if (value == 1.0f)
        {
            inputs[0].color = greenColor;
            inputs[1].color = greenColor;
            inputs[2].color = greenColor;
            lockImage.SetActive(true);
        }
        else
        {
            inputs[0].color = redColor;
            inputs[1].color = redColor;
            inputs[2].color = redColor;
            lockImage.SetActive(false);
        }
        // Stored for IESpin and GetCoin, which compute the stake from it.
        sliderValue = value;
    }

    float sliderValue;

    IEnumerator IESpin(bool needCost)
    {
        // Hides the respin choices and freezes the slider so the stake cannot change mid-spin.
        Btn_ReSpin.gameObject.SetActive(false);
        CancelReSpin.gameObject.SetActive(false);
        _slider.interactable = false;


        InitCoinInputEff();
        // Chain of 0.4 s to the first target, 0.2 s into the slot, then a 0.1 s shrink to half
        // size and hide; it runs alongside the 0.7 s wait below.
        CoinInputEff.DOMove(CoinInputTarget1.position, 0.4f).SetEase(Ease.OutQuad);
        CoinInputEff.DOScale(CoinInputTarget1.localScale, 0.4f).OnComplete(()=> 
        {
            CoinInputEff.DOMove(CoinInputTarget.position, 0.2f).SetEase(Ease.OutQuad);
            CoinInputEff.DOScale(CoinInputTarget.localScale, 0.2f).OnComplete(() => 
            {
                CoinInputEff.DOScale(CoinInputTarget.localScale * 0.5f, 0.1f).OnComplete(()=> 
                {
                    CoinInputEff.gameObject.SetActive(false);
                });
                CoinInputEff.DOMoveZ(0, 0.1f);
            });
        });
        

        SoundControl.Instance.PlaySound("startspin", 1.0f);
        yield return new WaitForSeconds(0.7f);
        // The Spin button passes true; a call with false spins without charging stars or coins.
        if (needCost)
        {
            Player.main.Star -= 10;
            CostCoinText.text = "-" +((int)(maxGold * _slider.value));
            CostStarText.text = "-" + 10;
            CostCoinText.DOFade(0, 0.8f).SetDelay(1.2f);
            CostStarText.DOFade(0, 0.8f).SetDelay(1.2f);
            TextRoot.DOFade(0, 0.8f);
        }

        // The lever tilts 30 degrees and returns after the 0.2 s wait.
        Ganzi.DORotate(Vector3.left * 30, 0.2f);
        Stars1.SetActive(true);
        // Toggles both star groups every 0.2 s until GetCoin destroys the "Stars" timer.
        TimerManager.AddTimerRepeat("Stars", 0.2f, (obj) => {
            Stars1.SetActive(!Stars1.active);
            Stars2.SetActive(!Stars2.active);
        });

        bool b_locked = false;
        // A full stake locks reel 0 on x1.0 and skips spinning both it and reel 3.
        if (maxGold == 500 && sliderValue == 1.0f)
        {
            b_locked = true;
            TargetGold[0] = 1.0f;
            Text_Reward[0].text = "x1.0";
        }
        else
        {
            TargetGold[0] = GetRandom1();
        }
        // Drawn after TargetGold[0] so GetRandom23 can read it.
        TargetGold[2] = GetRandom23();
        TargetGold[1] = GetRandom23();
        
            int _gold = (int)(maxGold*sliderValue);
            // The counter tweens from the old balance to the new one over 0.4 s.
            int tempScore = Player.main.Coin;
            if (needCost){
                Player.main.Coin -= _gold;
            }

            // The stake is reported under "laohuji" with flag 1; GetCoin reports the payout with
            // flag 0.
            TJGA.Resource_Flows("laohuji",_gold,1);
            Debug.Log("_gold:" + _gold);
            DOTween.To(() => tempScore, x => tempScore = x, Player.main.Coin, 0.4f).SetEase(Ease.InCubic).
            OnUpdate(() =>{
                CoinText.text = tempScore.ToString();
            }).
            OnComplete(() => {
                CoinText.text = Player.main.Coin.ToString();
            });
        

        yield return new WaitForSeconds(0.2f);

        Ganzi.DORotate(Vector3.zero, 0.2f);
        Bo_Rolling = true;
        Btn_Spin.SetActive(false);

        for (int i = 0; i < 3; i++)
        {
            if (b_locked && i == 0)
            {
                continue;
            }
            Transform _t = Tran_Reward[i];
            Text _text = Text_Reward[i];
            int _i = i;
            // Each main reel drops half a step, jumps to the top, then loops full steps 5, 8 or 11
            // times with random labels, shows its target label and lands at 0 in half a step; reel
            // 2 takes 0.1 + 11 × 0.2 + 0.1 = 2.4 s.
            _t.DOLocalMoveY(-1, RollRate / 2).SetEase(Ease.Linear).OnComplete(()=> {
                 _t.SetLocalPositionY(1);
                 _t.DOLocalMoveY(-1, RollRate).SetEase(Ease.Linear).SetLoops(5 + _i * 3).OnStepComplete(() => 
                {
                    _text.text = CheckRed("x" + UnityEngine.Random.Range(0.1f, 1.5f).ToString("0.0"));
                })
                .OnComplete(()=>{
                    _text.text = CheckRed("x" + TargetGold[_i].ToString("0.0"));
                    _t.SetLocalPositionY(1);
                    _t.DOLocalMoveY(0, RollRate / 2).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        SoundControl.Instance.PlaySound("kakaka", 1.0f);
                        // Reel 2 loops longest, so it lands last.
                        if (_i == 2)
                        {
                            Bo_Rolling = false;
                            Invoke("audiogot", 0.5f);
                        }
                    });
                });
            });
            
        }

        for (int i = 3; i < 6; i++)
        {
            if (b_locked && i == 3)
            {
                continue;
            }
            Transform _t = Tran_Reward[i];
            Text _text = Text_Reward[i];
            // Companion reels loop 6, 9 or 12 full steps and are never given a target label.
            _t.DOLocalMoveY(-1, RollRate).SetEase(Ease.Linear).SetLoops(6 + (i - 3) * 3).OnStepComplete(() =>
            {
                _text.text = CheckRed("x" + UnityEngine.Random.Range(0.1f, 1.5f).ToString("0.0"));
            });
        }

        // 12 × 0.2 = 2.4 s, the time reel 2 needs to land, so all three target labels are showing
        // when they are read.
        yield return new WaitForSeconds(RollRate * 12);
        // Sums the three labels after stripping colour tags and the x; x0.3, x0.4 and x1.0 give
        // x1.7, and a label that fails to parse counts as 0.
        TotleRate.text = "x" + (UtilTools.FloatParse(removeRed(Text_Reward[0].text).Replace("x",string.Empty), 0f) + UtilTools.FloatParse(removeRed(Text_Reward[1].text).Replace("x",string.Empty), 0f) + UtilTools.FloatParse(removeRed(Text_Reward[2].text).Replace("x",string.Empty), 0f));
        // The respin is offered only once per opening and only when the SpinRetry_video config's
        // CheckTime passes; otherwise the payout happens at once.
        if (canrespin && NormetiaAbtConfig<RewardVideoAbt>.Get("SpinRetry_video").CheckTime())
        {
            Btn_ReSpin.gameObject.SetActive(true);
            CancelReSpin.gameObject.SetActive(true);
            canrespin = false;
        }else{
            GetCoin();
        }

        yield return new WaitForSeconds(1.5f);
    }

    void Respin()
    {
        // Shows the SpinRetry_video reward video through the config, passing no callback.
        NormetiaAbtConfig<RewardVideoAbt>.Get("SpinRetry_video").CheckAndShowSpinDouble("SpinRetry_video", null);
    }

    void GetCoin()
    {
        Btn_ReSpin.gameObject.SetActive(false);
        CancelReSpin.gameObject.SetActive(false);
        // Payout is the stake times the total rate, truncated: a stake of 200 at x1.7 gives 340.
        int FinalGet = (int)((int)(maxGold * sliderValue) * UtilTools.FloatParse(TotleRate.text.Replace("x", string.Empty), 0f));
        CoinGet.text = "+" + FinalGet;
        CoinGet.DOFade(1, 0.8f);
        // Started before the payout is added, so PlayCoinGetAni captures the old balance as its
        // counter start.
        PlayCoinGetAni();
        Player.main.Coin += FinalGet;
        TJGA.Resource_Flows("laohuji", FinalGet, 0);

        TimerManager.Destroy("Stars");
        Stars1.SetActive(false);
        Stars2.SetActive(false);
    }

    string  removeRed(string temp )
    {
        // Must run before a label is parsed, since CheckRed may have wrapped it in colour tags.
        return temp.Replace("<color=red>", string.Empty).Replace("</color>", string.Empty);
    }

    string CheckRed(string temp)
    {
        // Only the exact labels x1.0 and x2.0 turn red; 2.0 is the top multiplier GetRandom1 and
        // GetRandom23 return.
        if (temp.Equals("x1.0") || temp.Equals("x2.0"))
        {
            return UtilTools.StringBuilder("<color=red>" + temp + "</color>");
        }
        else
        {
            return temp;
        }
    }

    public void PlayCoinGetAni()
    {
        // Captured before GetCoin adds the payout; the counter tweens made later count up from it
        // to the new balance.
        var tempScore = Player.main.Coin;
        SoundControl.Instance.PlaySound("coindrop", 1.0f);
        TimerManager.AddTimer("delaysoundcoin", 0.6f, (ars)=> 
        {
            SoundControl.Instance.PlaySound("purchase_complete", 1f);
        });
        var count = 0;
        // 20 coins drop from random spots with an elastic bounce, then move under coinFactory2 and
        // fly to the counter.
        for (int i = 0; i < 20; i++)
        {
            GameObject go = Instantiate(coinPrefab, coinFactory1);
            go.gameObject.SetActive(true);
            RectTransform coinRect = go.transform as RectTransform;
            coinRect.anchoredPosition3D = new Vector3(
                UnityEngine.Random.Range(-0.66f, 1.72f), 
                UnityEngine.Random.Range(0.7f, 2.0f), 0);     
            coinRect.DOLocalMoveY(-0.1f, UnityEngine.Random.Range(1, 1.4f)).OnComplete(()=> 
            {
                go.transform.SetParent(coinFactory2);
                var moveTime = UnityEngine.Random.Range(0.4f, 0.8f);
                // Each coin starts its own counter tween after a 0.4 s delay, all sharing
                // tempScore.
                DOTween.To(() => tempScore, x => tempScore = x, Player.main.Coin, 0.4f).SetEase(Ease.InCubic).
                OnUpdate(() =>
                {
                    CoinText.text = tempScore.ToString();
                }).
                OnComplete(() => 
                {
                    CoinText.text = Player.main.Coin.ToString();
                }).SetDelay(0.4f);
                go.transform.DOScale(0.5f, moveTime);
                go.transform.DOMove(coinTarget.position, moveTime).OnComplete(() => 
                {
                    // The panel closes when the 20th coin arrives.
                    count++;
                    if (count == 20)
                        CloseScene();
                    Destroy(go);
                    SoundControl.Instance.PlaySound("coinget", 1.0f);
                });

            }).SetEase(Ease.OutElastic).SetDelay(UnityEngine.Random.Range(0.1f, 0.5f));
        }
    }

    void audiogot()
    {
    }

    float GetRandom1()
    {
        // Out of 1000: 0–849 (85%) gives 0.1–0.5, 850–979 (13%) gives 0.5–1, and the last 20 (2%)
        // give exactly 2.
        int temp = UnityEngine.Random.Range(0, 1000);
        if (temp < 850)
        {
            return UnityEngine.Random.Range(0.1f, 0.5f);
        }
        else if (temp < 980)
        {
            return UnityEngine.Random.Range(0.5f, 1f);
        }
        else
        {
            return 2f;
        }
    }

    float GetRandom23()
    {
        int temp = UnityEngine.Random.Range(0, 1000);
        // Odds depend on reel 0. Below 0.5 gives 95%, 4% and 1% for low, mid and 2. Below 1 gives
        // 98%, 1% and 1%. A value of 1 or more, including a locked x1.0, gives 98%, 1.5% and 0.5%.
        if (TargetGold[0] < 0.5f)
        {
            if (temp < 950)
            {
                return UnityEngine.Random.Range(0.1f, 0.5f);
            }
            else if (temp < 990)
            {
                return UnityEngine.Random.Range(0.5f, 1f);
            }
            else
            {
                return 2f;
            }
        }
        else if (TargetGold[0] < 1.0f)
        {
            if (temp < 980)
            {
                return UnityEngine.Random.Range(0.1f, 0.5f);
            }
            else if (temp < 990)
            {
                return UnityEngine.Random.Range(0.5f, 1f);
            }
            else
            {
                return 2f;
            }
        }
        else
        {
            if (temp < 980)
            {
                return UnityEngine.Random.Range(0.1f, 0.5f);
            }
            else if (temp < 995)
            {
                return UnityEngine.Random.Range(0.5f, 1f);
            }
            else
            {
                return 2f;
            }
        }
    }
}
