/*
 * Runs one level of a crossword picture game. It shows the level image, lays the answers out as
 * letter tiles, lets the player select a word and fill it from shuffled letter buttons, sells
 * hints and skips for coins, and awards stars and coins. A level's layout is read from PlayerPrefs
 * when saved; otherwise Build, LoopCreate and Create generate it from a random image's answers and
 * save it. After the current level is shown, the next level's layout is generated and saved in the
 * background. Letter and InputLetter objects receive this panel in Set. GetTarget, CheckAnswer,
 * OnTip and needCheckAnswer are public for them.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GamePanel : PanelLogic
{

    //新逻辑控件
    private Button Btn_ReSpin;
    private Button CancelReSpin;
    private Button FreeSkip;
    private Button SureSkip;

    /// <summary>
    /// Level being played, taken from the first open parameter.
    /// </summary>
    public static int levelID;
    /// <summary>
    /// When false, the next successful Create installs its layout as the current level; when true,
    /// Create only saves it as levelID + 1.
    /// </summary>
    private bool next;
    private string[] extraWords;
    private GameObject[] starTargets;
    private GameObject[] stars;
    /// <summary>
    /// Stars earned since the panel opened; OnOpen resets it.
    /// </summary>
    public static int getStarCount;

    private GameObject TipBG;
    /// <summary>
    /// Shuffled button letters per word, so selecting a word again shows the same order.
    /// </summary>
    Dictionary<string, string> randomAnswer;

    public GamePanel() : base("GamePanel")
    {
    }

    protected override void OnInit()
    {
    }

    protected override void OnClose(bool pushSelf)
    {
        base.OnClose(pushSelf);
        // The "exit_int" CheckAndShow runs only past that config's minLevel and while
        // Player.Bo_NoAdv is false.
        if(Player.main.MaxLevel>NormetiaAbtConfig<InsertAbt>.Get("exit_int").minLevel && !Player.Bo_NoAdv)
        {
            NormetiaAbtConfig<InsertAbt>.Get("exit_int").CheckAndShow("exit_int");
        }
        // Unsubscribe the handler OnOpen appended, so a closed panel stops receiving coin updates.
        Player.main.coinChange.RemoveCalls(onCoinChange);
    }

    GameObject ClickMask;
    Text CoinText;
    GameObject SkipBtn;
    GameObject CompleteBtn;
    Text starText;
    GameObject enlargeRoot;
    Button closeEnlarge;
    Image targetImage2;
    RectTransform enlargeTarget;
    RectTransform smallTarget;
    GameObject imageMask;
    Image XiangKuang;
    enum EnlargeState
    {
        small = 0,
        moving = 1,
        large = 2,
    }
    /// <summary>
    /// Guards the image zoom: EnlargeImage acts only from small, SmallImage only from large, and
    /// clicks during moving are ignored.
    /// </summary>
    private EnlargeState enlargeState = EnlargeState.small;
    private GameObject HadRemove;
    /// <summary>
    /// Words for which RemoveTip was bought; their decoy buttons are marked again whenever the word
    /// is reselected.
    /// </summary>
    private List<string> hadRemoved;
    Button TipBtn;
    CanvasGroup CompleteCoin;
    GameObject CoinPrefab;
    Transform coinTarget;

    /// <summary>
    /// The running layout generator, kept so Build and RebuildByDifficulty can stop it before
    /// starting another.
    /// </summary>
    IEnumerator _loopCreate;

    CanvasGroup TipCG;
    Transform TipTran_Board;
    GameObject SkipBG;
    CanvasGroup SkipCG;
    Transform SkipTran_Board;
    /// <summary>
    /// Name of the current image, from the saved record or from Create; Build avoids images whose
    /// name shares its first two characters.
    /// </summary>
    string imageID;
    GameObject gameRoot;
    GameObject letterPrefab;
    GameObject extraLetterPrefab;
    Transform extra1;
    Transform extra2;
    GameObject letterLine;
    GameObject inputPrefab;


    /// <summary>
    /// Order matters here. The static word lists are cleared before GetLevelConfig loads into
    /// words. The buttons, stars and starTargets are looked up before GetLevelConfig, because
    /// CreatGameobjs uses them for button state and star animations.
    /// </summary>
    protected override void OnOpen(object[] showParams)
    {
        hadRemoved = new List<string>();
        Btn_ReSpin = gameObject.FindChild<Button>("Btn_ReSpin");
        CancelReSpin = gameObject.FindChild<Button>("CancelReSpin");
        XiangKuang = gameObject.FindChild<Image>("XiangKuang");
        FreeSkip = gameObject.FindChild<Button>("FreeSkip");
        SureSkip = gameObject.FindChild<Button>("SureSkip");
        getStarCount = 0;
        HadRemove = gameObject.FindChild("HadRemove");
        CoinPrefab = gameObject.FindChild("CoinPrefab");
        coinTarget = gameObject.FindChild<Transform>("coinTarget");
        TipBtn = gameObject.FindChild<Button>("TipBtn");
        CompleteCoin = gameObject.FindChild<CanvasGroup>("CompleteCoin");
        enlargeRoot = gameObject.FindChild("EnlargeRoot");
        closeEnlarge = gameObject.FindChild<Button>("CloseEnlarge");
        targetImage2 = gameObject.FindChild<Image>("TargetImage2");
        enlargeTarget = gameObject.FindChild<RectTransform>("EnlargeTarget");
        imageMask = gameObject.FindChild("ImageMask");
        enlargeState = EnlargeState.small;
        smallTarget = gameObject.FindChild<RectTransform>("SmallTarget");
        starText = gameObject.FindChild<Text>("StarText");
        randomAnswer = new Dictionary<string, string>();
        level = new List<GameObject>();
        onAnswerLetter = new List<InputLetter>();
        gameRoot = gameObject.FindChild("GameRoot");
        TipBG = gameObject.FindChild("TipBG");
        ClickMask = gameObject.FindChild("ClickMask");
        CoinText = gameObject.FindChild<Text>("CoinText");
        SkipBtn = gameObject.FindChild("SkipBtn");
        CompleteBtn = gameObject.FindChild("CompleteBtn");

        SkipBtn.SetActive(true);
        CompleteBtn.SetActive(false);


        BindButton(TipBtn, () =>
        {
            // Needs a selected word. Opening the tip dialog also returns each placed input letter
            // via GetBack; a copy is walked so onAnswerLetter may change during those calls.
            if (lastSelected == null)
                return;
            TJGA.PlayLog("TipBtn");
            SoundControl.Instance.PlaySound("open");
            OpenTipBG();
            List<InputLetter> useless = new List<InputLetter>();
            foreach (InputLetter il in onAnswerLetter)
            {
                useless.Add(il);
            }
            foreach (InputLetter il in useless)
            {
                il.GetBack();
            }
        }, UIBase.ButtonAniType.shake, true,0,118);
        BindButton(SureSkip, SkipLevel, UIBase.ButtonAniType.shake, true,0,118);
        BindButton(FreeSkip, FreeSkipLevel, UIBase.ButtonAniType.shake, true, 0, 118);

        BindButton("CloseTip", () =>
        {
            TJGA.PlayLog("CloseTip");
            SoundControl.Instance.PlaySound("close");
            CloseTipBG();
        },UIBase.ButtonAniType.shake, false, false, 118);
        BindButton("AddCoinBtn", () =>
        {
            TJGA.PlayLog("AddCoinBtn");
            TJGA.Resource_Sink("GamePanelAddCoinBtn");
            UIManager.CreatePanel<ShopPanel>(true);
            SoundControl.Instance.PlaySound("open");
        }, UIBase.ButtonAniType.shake, false, false, 118);

        BindButton("NextTip", NextTip, UIBase.ButtonAniType.shake, false, false, 118);

        BindButton("RemoveTip", RemoveTip, UIBase.ButtonAniType.shake, false, false, 118);

        BindButton("SettingBtn", () =>
        {
            TJGA.PlayLog("SettingBtn");
            UIManager.CreatePanel<SettingPanel>(true);
            SoundControl.Instance.PlaySound("open");
        }, UIBase.ButtonAniType.shake, false, false, 118);
        

        BindButton("ADTipBtn", () =>
        {
            TJGA.PlayLog("ADTipBtn");

            if (NormetiaAbtConfig<RewardVideoAbt>.Get("freeCoin_video").CheckTime())
            {
                UIManager.CreatePanel<ADTipPanel>(true, "freeCoin_video");
            }
            else
            {
                UIManager.CreatePanel<TipPanel>(true, "No More ads Today!");
            }
        }, UIBase.ButtonAniType.shake, false, false, 118);

        letterPrefab = gameObject.FindChild("LetterPrefab");
        letterLine = gameObject.FindChild("LetterLine");
        inputPrefab = gameObject.FindChild("InputPrefab");
        cellSizeFitter = gameObject.FindChild<CellSizeFitter>("wordsAnswer");

        extraLetterPrefab = gameObject.FindChild("ExtraLetterPrefab");
        extra1 = gameObject.FindChild<Transform>("Extra1");
        extra2 = gameObject.FindChild<Transform>("Extra2");


        BindButton("CompleteBtn", Rebuild, UIBase.ButtonAniType.shake, false, false, 118);
        levelID = (int)showParams[0];

        TJGA.Stage_Begin();
        // The paid SureSkip appears only on the furthest unlocked level; replays of earlier levels
        // get FreeSkip instead.
        SureSkip.gameObject.SetActive(Player.main.MaxLevel == levelID);
        FreeSkip.gameObject.SetActive(!(Player.main.MaxLevel == levelID));

        BindText("LevelText", "LEVEL " + levelID);

        next = true;

        GamePanel.words.Clear();
        GamePanel.nextWords.Clear();

        starTargets = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            starTargets[i] = gameObject.FindChild("StarTarget" + (i + 1));
        }
        stars = new GameObject[2];
        stars[0] = gameObject.FindChild("Star1");
        stars[1] = gameObject.FindChild("Star2");

        for (int i = 0; i < stars.Length; i++)
        {
            // Each extra-word star icon stays visible only while its saved LevelStar key (":1" or
            // ":2") is still 0.
            stars[i].SetActive(PlayerPrefs.GetInt("LevelStar" + levelID + ":" + (i + 1)) == 0);
        }

        // With a saved record, next stays true and Build runs only if levelID + 1 has no record
        // yet, to pre-generate it. Without one, next becomes false and Build generates this level;
        // Create then calls Build again for the following level.
        if (!GetLevelConfig(levelID))
            next = false;
        if (!(next && PlayerPrefs.HasKey("LevelConfig" + (levelID + 1))))
            Build();

        Player.main.coinChange.AppendCalls(onCoinChange);
        // Fill the coin text now; later changes arrive through coinChange.
        onCoinChange(null);
        TipTran_Board = gameObject.FindChild<Transform>("TipRoot");
        TipCG = TipBG.GetComponent<CanvasGroup>();

        SkipBG = gameObject.FindChild("SkipBG");
        SkipTran_Board = gameObject.FindChild<Transform>("SkipRoot");
        SkipCG = SkipBG.GetComponent<CanvasGroup>();

        BindButton("CloseSkip", CloseSkipBG, UIBase.ButtonAniType.shake, false, false, 118);
        BindButton("SkipBtn", OpenSkipBG, UIBase.ButtonAniType.shake, false, false, 118);

        SetStarText();

        BindButton("EnLarge", EnlargeImage, UIBase.ButtonAniType.shake, false, false, 118);
        BindButton("CloseEnlarge", SmallImage, UIBase.ButtonAniType.shake, false, false, 118);

        BindButton("difficulty1", () =>
        {
            RebuildByDifficulty(1);
        }, UIBase.ButtonAniType.shake, false, false, 118);
        BindButton("difficulty2", () =>
        {
            RebuildByDifficulty(2);
        }, UIBase.ButtonAniType.shake, false, false, 118);
        BindButton("difficulty3", () =>
        {
            RebuildByDifficulty(3);
        }, UIBase.ButtonAniType.shake, false, false, 118);
        BindButton("difficulty4", () =>
        {
            RebuildByDifficulty(4);
        }, UIBase.ButtonAniType.shake, false, false, 118);

        BindButton(Btn_ReSpin, ExtraCoin, UIBase.ButtonAniType.shake, true, 0, 118);
        BindButton(CancelReSpin, Rebuild, UIBase.ButtonAniType.shake, true, 0, 118);

        // Each guide is shown once: Guide1 on the first level ever opened, Guide2 on level 4.
        if (PlayerPrefs.GetInt("Guide1", 0) == 0)
        {
            PlayerPrefs.SetInt("Guide1", 1);
            UIManager.CreatePanel<GuidePanel>(true, 0);
        }
        if (PlayerPrefs.GetInt("Guide2", 0) == 0 && levelID == 4)
        {
            PlayerPrefs.SetInt("Guide2", 1);
            UIManager.CreatePanel<GuidePanel>(true, 1);
        }
    }

    void ExtraCoin()
    {
        NormetiaAbtConfig<RewardVideoAbt>.Get("doubleCoin_video").CheckAndShowCoinDouble("doubleCoin_video");
    }

    void EnlargeImage()
    {
        TJGA.PlayLog("EnlargeImage");
        if (enlargeState == EnlargeState.small)
        {
            SoundControl.Instance.PlaySound("open");
            enlargeState = EnlargeState.moving;
            // The 0.01 s fade hides the frame and its callback starts the zoom. The state becomes
            // large only when the rotation tween ends, so SmallImage cannot start halfway.
            XiangKuang.DOFade(0, 0.01f).OnComplete(() =>
            {
                imageMask.SetActive(false);
                enlargeRoot.SetActive(true);
                closeEnlarge.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                closeEnlarge.GetComponent<Image>().DOFade(0.6784314f, 0.4f);
                targetImage2.rectTransform.DOAnchorPos(enlargeTarget.anchoredPosition, 0.4f);
                targetImage2.rectTransform.DORotate(enlargeTarget.eulerAngles,0.4f).OnComplete(
                    () =>
                    {
                        enlargeState = EnlargeState.large;
                    });
                targetImage2.rectTransform.DOSizeDelta(enlargeTarget.sizeDelta, 0.4f);
            });
        }
    }

    /// <summary>
    /// tempScore is read before the first yield, so a caller that starts this and then adds coins
    /// sees the counter roll from the old total up to Player.main.Coin. Ten coins burst to random
    /// points near startPos, then each flies to coinTarget and is destroyed. Each coin also starts
    /// a 0.4 s delayed tween of the one shared tempScore; when the tenth tween completes, the exact
    /// total is written and CompleteCoin fades out.
    /// </summary>
    public IEnumerator PlayCoinGetAni(Vector3 startPos, bool showCompleteCoin = true)
    {
        int tempScore = Player.main.Coin;
        Debug.Log("tempScore:" + tempScore);
        if (showCompleteCoin)
        {
            CompleteCoin.gameObject.SetActive(true);
            CompleteCoin.DOFade(1, 0.2f);
        }
        yield return new WaitForSeconds(0.1f);

        bool coinAdded = false;
        int coinCount = 0;
        int count = 0;
        SoundControl.Instance.PlaySound("purchase_complete");
        for (int i = 0; i < 10; i++)
        {
            GameObject go = GameObject.Instantiate(CoinPrefab);
            go.gameObject.SetActive(true);
            go.transform.AttachTo(this.transform);
            go.transform.position = startPos;
            // Scatter spread is ±0.5 world units across and ±1 up or down.
            Vector3 randomPos = startPos + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-1f, 1f));
            go.GetComponent<RectTransform>().DOMove(randomPos, UnityEngine.Random.Range(0.2f, 0.4f), false).OnComplete(() =>
            {
                float dur = UnityEngine.Random.Range(0.4f, 0.8f);
                DOTween.To(() => tempScore, x => tempScore = x, Player.main.Coin, 0.4f).SetEase(Ease.InCubic).OnUpdate(() =>
                {
                    CoinText.text = tempScore.ToString();
                }).OnComplete(() =>
                {
                    count++;
                    // count reaches 10 once, and coinAdded keeps this end step from running a
                    // second time.
                    if (!coinAdded && count == 10)
                    {
                        TJGA.Resource_Flows("SkipLevel", 20, 0);
                        CoinText.text = Player.main.Coin.ToString();
                        if (showCompleteCoin)
                        {
                            CompleteCoin.DOFade(0, 0.2f).OnComplete(() =>
                            {
                                CompleteCoin.gameObject.SetActive(false);
                            });
                        }
                        coinAdded = true;
                    }
                }).SetDelay(0.4f);
                go.transform.DOScale(0.5f, dur);
                go.transform.DOMove(coinTarget.transform.position, dur, false).OnComplete(() =>
                {
                    coinCount++;
                    GameObject.Destroy(go);
                    SoundControl.Instance.PlaySound("coinget");
                });
            });

        }
    }

    void SmallImage()
    {
        TJGA.PlayLog("SmallImage");
        // Reverse of EnlargeImage. The state returns to small only after the frame has faded back
        // in.
        if (enlargeState == EnlargeState.large)
        {
            SoundControl.Instance.PlaySound("close");
            enlargeState = EnlargeState.moving;
            closeEnlarge.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            closeEnlarge.GetComponent<Image>().DOFade(0f, 0.4f);
            targetImage2.rectTransform.DOAnchorPos(smallTarget.anchoredPosition, 0.4f);
            targetImage2.rectTransform.DORotate(smallTarget.eulerAngles, 0.4f).OnComplete(
                () =>
                {
                    enlargeRoot.SetActive(false);
                    imageMask.SetActive(true);
                    XiangKuang.DOFade(1, 0.2f).OnComplete(() => { enlargeState = EnlargeState.small; });
                });
            targetImage2.rectTransform.DOSizeDelta(smallTarget.sizeDelta, 0.4f);
        }
    }

    void Build()
    {
        // Integer Range excludes its upper bound: index is 1..119 and dif is 1..4.
        int index = UnityEngine.Random.Range(1, 120);
        int dif = UnityEngine.Random.Range(1, 5);
        // Only when the first pick shares the current image's two-character prefix does the loop
        // reroll. Each later pick with another prefix has its "Pic" record checked, and a free
        // difficulty is reserved in it.
        if (!string.IsNullOrEmpty(imageID))
        {

            string tempst = imageID[0] + "" + imageID[1];
            Debug.Log("tempst:" + tempst);
            bool bo = TemplateManager.GetTemplateData<ImageInfoData>().GetTemplate(index).Name.StartsWith(tempst);
            while (bo)
            {
                index = UnityEngine.Random.Range(1, 120);
                bo = TemplateManager.GetTemplateData<ImageInfoData>().GetTemplate(index).Name.StartsWith(tempst);
                if (!bo)
                {
                    string dis = PlayerPrefs.GetString("Pic" + index," ");
                    // The record starts as a single space and gains one digit per difficulty used,
                    // so length 5 (for example " 1342") means all four were used and another image
                    // is drawn.
                    if (dis.Length == 5)
                    {
                        bo = true;
                    }
                    else
                    {
                        // With length under 5 at least one digit of 1..4 is missing, so this loop
                        // ends.
                        while (dis.Contains(dif.ToString()))
                        {
                            dif = UnityEngine.Random.Range(1, 5);
                        }
                        PlayerPrefs.SetString("Pic" + index, dis + dif);
                    }
                }
            }
        }
        if (_loopCreate != null)
            StopCoroutine(_loopCreate);
        // Generation starts after 0.5 s under the timer name "delayLoading", which Rebuild, both
        // skips and RebuildByDifficulty cancel.
        TimerManager.AddDelayTimer("delayLoading", 0.5f, (o) =>
         {
             Debug.Log("StartBuild:" + index + ":" + dif);
             _loopCreate = LoopCreate(index, dif, false);
             StartCoroutine(_loopCreate);
         });
    }

    void OpenTipBG()
    {
        // HadRemove shows whether RemoveTip was already bought for the selected word.
        HadRemove.SetActive(hadRemoved.Contains(lastSelectedstring));
        TipBG.SetActive(true);
        TipTran_Board.localScale = Vector3.zero;
        TipCG.DOKill();
        TipCG.alpha = 0;
        // SetUpdate(true) runs these tweens on unscaled time, so the dialog animates even while
        // Time.timeScale is 0.
        TipCG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        TipTran_Board.DOScale(0.9f, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);
    }
    void CloseTipBG()
    {
        TipCG.DOKill();
        TipCG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
        TipTran_Board.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            TipBG.SetActive(false);
        });
    }

    void OpenSkipBG()
    {
        TJGA.PlayLog("OpenSkipBG");
        SoundControl.Instance.PlaySound("open");
        SkipBG.SetActive(true);
        SkipTran_Board.localScale = Vector3.zero;
        SkipCG.DOKill();
        SkipCG.alpha = 0;
        SkipCG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        SkipTran_Board.DOScale(1f, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);
    }
    void CloseSkipBG()
    {
        TJGA.PlayLog("CloseSkipBG");
        SoundControl.Instance.PlaySound("close");
        SkipCG.DOKill();
        SkipCG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
        SkipTran_Board.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            SkipBG.SetActive(false);
        });
    }

    void onCoinChange(object[] args)
    {
        CoinText.text = Player.main.Coin.ToString();
    }
    void NextTip()
    {
        TJGA.PlayLog("NextTip");
        // CheckGold deducts 120 coins before the selection is checked. The first empty tile of the
        // selected word is revealed. CheckAnswer(null) then either completes the word or, if it is
        // still wrong, runs CheckLeft.
        if (CheckGold(120))
        {

            TJGA.Resource_Flows("NextTip",120,1);
            SoundControl.Instance.PlaySound("hint");
            CloseTipBG();
            if (lastSelected == null)
                return;
            foreach (Letter l in lastSelected)
            {
                if (string.IsNullOrEmpty(l.inputAnswer))
                {
                    l.ShowTip(true);
                    TipBG.SetActive(false);
                    break;
                }
            }
            CheckAnswer(null);
        }
        else
        {
            CloseTipBG();
        }
    }
    void RemoveTip()
    {
        TJGA.PlayLog("RemoveTip");
        // Costs 150 coins. The word is added to hadRemoved and each decoy button gets
        // SetHasInput(true), which CreateInputBtn repeats when the word is reselected.
        if (CheckGold(150))
        {

            TJGA.Resource_Flows("RemoveTip", 150, 1);
            SoundControl.Instance.PlaySound("delLetter");
            CloseTipBG();
            if (lastSelected == null)
                return;
            // With no decoys there is nothing to mark, so the word is not added to hadRemoved.
            if (wrongInput == null || wrongInput.Count == 0)
                return;
            hadRemoved.Add(lastSelectedstring);
            foreach (InputLetter ip in wrongInput)
            {
                ip.SetHasInput(true);
            }
        }
        else
        {
            CloseTipBG();
        }
    }

    /// <summary>
    /// Writes one ';'-separated record under "LevelConfig" + level: the offset, "width,height", the
    /// image name, "extra1:extra2", then one "text:x,y,d" field per word. A two-word layout ends,
    /// for example, with ";CAT:0,0,0;TEA:2,0,1". Word texts keep their spaces, and BuildWord strips
    /// them again on reading.
    /// </summary>
    void SaveLevelConfig(int level, LevelData data, List<Words> _words, string imageID, string[] _extraword)
    {
        string topString = string.Empty;
        topString += UtilTools.Vector2String(data.offset);
        topString += ";" + data.width + "," + data.height;
        topString += ";" + imageID;
        topString += ";" + _extraword[0] + ":" + _extraword[1];
        for (int i = 0; i < _words.Count; i++)
        {
            topString += ";" + _words[i].oriLetter + ":" + _words[i].ToString();
        }

        PlayerPrefs.SetString("LevelConfig" + level, topString);
    }
    /// <summary>
    /// Reads the record in the same field order; fields from index 4 on are words. It fills the
    /// static words list, sets currentData and imageID, binds both image views and builds the
    /// tiles. Returns false, changing nothing, when no record exists.
    /// </summary>
    bool GetLevelConfig(int level)
    {
        if (PlayerPrefs.HasKey("LevelConfig" + level))
        {
            string[] tempWord = PlayerPrefs.GetString("LevelConfig" + level).Split(new char[] { ';' });
            currentData = new LevelData();
            currentData.offset = UtilTools.ParseVector2(tempWord[0]);
            string[] lines = tempWord[1].Split(new char[] { ',' });
            currentData.width = UtilTools.IntParse(lines[0]);
            currentData.height = UtilTools.IntParse(lines[1]);
            BindImage("TargetImage", ResourceDefine.Image + tempWord[2], false);
            BindImage(targetImage2, ResourceDefine.Image + tempWord[2]);
            imageID = tempWord[2];
            extraWords = tempWord[3].Split(new char[] { ':' });

            for (int i = 4; i < tempWord.Length; i++)
            {
                lines = tempWord[i].Split(new char[] { ':' });
                Words word = new Words();
                word.BuildWord(lines[0], lines[1]);
                words.Add(word);
            }
            CreatGameobjs();

            return true;
        }
        return false;
    }

    /// <summary>
    /// Create calls since answers were last drawn; Create resets it on a draw and raises it on
    /// every call.
    /// </summary>
    int loopIndex = 0;
    /// <summary>
    /// Layout on screen; nextData is the one being generated.
    /// </summary>
    LevelData currentData;
    LevelData nextData;
    ImageInfo imageInfo;
    /// <summary>
    /// Keeps calling Create until a layout fits. It shuffles the word order between tries, and
    /// after 200 tries it draws new answers.
    /// </summary>
    public IEnumerator LoopCreate(int imageIndex, int difficulty, bool randomDifficulty = true)
    {
        imageInfo = TemplateManager.GetTemplateData<ImageInfoData>().GetTemplate(imageIndex);
        nextData = new LevelData();
        if (randomDifficulty)
        {
            difficulty = UnityEngine.Random.Range(1, 5);
        }
        bool result = Create(nextData, difficulty);
        // The 0.1 s wait happens once, after the first try. Retries then yield a frame every 100
        // attempts, so a long search does not stall the game.
        yield return new WaitForSeconds(0.1f);
        int buildIndex = 0;
        while (!result)
        {
            if (loopIndex % 100 == 0)
            {
                yield return 1;
            }

            if (loopIndex < 201)
            {
                nextData.answers = randomList(nextData.answers);
            }
            else
            {
                // Clearing answers makes the next Create draw a fresh answer set and reset
                // loopIndex, so shuffling resumes for another round.
                nextData.answers = null;
                Debug.Log("ReBuild");
                buildIndex++;
                // After more than 50 redraws Build starts over with another image.
                if (buildIndex > 50)
                {
                    Build();
                }
            }
            if (randomDifficulty)
            {
                difficulty = UnityEngine.Random.Range(1, 5);
            }
            result = Create(nextData, difficulty);
        }
    }
    /// <summary>
    /// One attempt at laying out data.answers; on success it records the layout and then either
    /// saves it for the next level or installs it as the current one.
    /// </summary>
    public bool Create(LevelData data,int difficulty)
    {
        
        if (data.answers == null)
        {
            loopIndex = 0;
            data.answers = imageInfo.GetAnswerByLevel(difficulty);
        }
        nextData = data;
        nextWords.Clear();
        for (int i = 0; i < data.answers.Count; i++)
        {
            nextWords.Add(new Words(data.answers[i]));
        }
        int letterCount = 0;
        // The longest word (the earliest one on a tie) is anchored across at the origin, and the
        // box starts as its own cells.
        Words firstword = null;
        foreach (Words s in nextWords)
        {
            if (letterCount < s.letters.Length)
            {
                firstword = s;
                letterCount = s.letters.Length;
            }
        }
        firstword.inited = true;
        firstword.startPos = Vector2.zero;
        firstword.ish = true;
        data.up = 0;
        data.down = 0;
        data.left = 0;
        data.right = firstword.letters.Length - 1;
        // A single pass in list order. Each unplaced word binds to the first other word it fits,
        // and only placed words can be targets. A word whose only possible partner comes later
        // stays unplaced, which is why LoopCreate reshuffles the order.
        for (int i = 0; i < nextWords.Count; i++)
        {
            if (!nextWords[i].inited)
            {
                for (int j = 0; j < nextWords.Count; j++)
                {
                    if (nextWords[i] != nextWords[j])
                    {
                        if (nextWords[i].CheckBind(nextWords[j]))
                        {
                            if (data.up < nextWords[i].up)
                            {
                                data.up = nextWords[i].up;
                            }
                            if (data.down > nextWords[i].down)
                            {
                                data.down = nextWords[i].down;
                            }
                            if (data.left > nextWords[i].left)
                            {
                                data.left = nextWords[i].left;
                            }
                            if (data.right < nextWords[i].right)
                            {
                                data.right = nextWords[i].right;
                            }
                            break;
                        }
                    }
                }
            }
        }
        bool bok = true;
        for (int i = 0; i < nextWords.Count; i++)
        {
            bok &= nextWords[i].inited;
        }
        if (bok)
        {
            // Caps the grid at 13 by 9 cells, the numbers CreatGameobjs scales to. CAT across from
            // (0,0) plus TEA down from (2,0) gives left 0, right 2, up 0, down -2, so width 3 and
            // height 3.
            data.width = data.right - data.left + 1;
            data.height = data.up - data.down + 1;
            bok &= (data.width <= 13 && data.height <= 9);
        }
        loopIndex++;
        if (bok)
        {
            // offset is the box centre, (1, -1) in that example; CreatGameobjs subtracts it to
            // centre the grid.
            data.offset = new Vector2((data.right + data.left) / 2f, (data.up + data.down) / 2f);
            data.wordPos = new List<WordPos>();
            for (int i = 0; i < nextWords.Count; i++)
            {
                data.wordPos.Add(new WordPos(nextWords[i].startPos, nextWords[i].ish));
            }
            // Pre-generating: the layout and two random extra words are saved for levelID + 1
            // only.
            if (next)
            {
                string[] s2 = imageInfo.GetRandom2Word();
                SaveLevelConfig(levelID + 1, nextData, nextWords, imageInfo.Name, s2);
            }
            else
            {
                // Installing: the layout is saved under levelID and shown. next is then set so the
                // Build that follows only pre-generates levelID + 1.
                extraWords = imageInfo.GetRandom2Word();
                imageID = imageInfo.Name;
                SaveLevelConfig(levelID, nextData, nextWords, imageInfo.Name, extraWords);

                words = nextWords;
                currentData = nextData;

                BindImage("TargetImage", ResourceDefine.Image + imageInfo.Name, false);
                BindImage(targetImage2, ResourceDefine.Image + imageInfo.Name);
                CreatGameobjs();
                next = true;
                Build();
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Each unsolved word, grid or extra, mapped to its tiles in letter order; a crossing tile sits
    /// in two lists.
    /// </summary>
    DictionaryEx<string, List<Letter>> answers;
    /// <summary>
    /// Unsolved grid words; the level is complete when this is empty.
    /// </summary>
    List<string> mainAnswers;
    List<string> totleMainAnswers;
    /// <summary>
    /// Tile per screen position, used to share one tile between crossing words.
    /// </summary>
    Dictionary<Vector2, GameObject> answerDic;
    Dictionary<string, int> tipCount;

    public void CreatGameobjs()
    {
        #region new logic
        foreach (GameObject go in level)
        {
            Destroy(go);
        }

        answers = new DictionaryEx<string, List<Letter>>();
        answerDic = new Dictionary<Vector2, GameObject>();
        mainAnswers = new List<string>();
        totleMainAnswers = new List<string>();
        // Scale so the box fits 13 by 9 cells. Width 3 and height 3 give min(4.33, 3) = 3, so
        // tiles are 141 units wide on a 147-unit pitch.
        float Xpercent = 13f / currentData.width;
        float Ypercent = 9f / currentData.height;
        float percent = 1;
        if (Xpercent > Ypercent)
        {
            percent = Ypercent;
        }
        else
        {
            percent = Xpercent;
        }
        letterPrefab.GetComponent<RectTransform>().sizeDelta = Vector2.one * 47 * percent;
        letterLine.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 62) * percent;


        // Free starting hints are placed only the first time a level is built; SetTip writes the
        // "Tip" key.
        bool hasTip = !PlayerPrefs.HasKey("Tip" + levelID);
        for (int i = 0; i < words.Count; i++)
        {
            answers[words[i].letters] = new List<Letter>();
            mainAnswers.Add(words[i].letters);
            totleMainAnswers.Add(words[i].letters);
            // A divider goes half a pitch before cell spaceIndex, between the two parts of a
            // spaced answer. Vertical words rotate it 90 degrees and shift it upward instead.
            if (words[i].spaceIndex != 0)
            {
                GameObject go = GameObject.Instantiate(letterLine, gameRoot.transform);
                if (words[i].ish)
                {
                    go.transform.GetComponent<RectTransform>().anchoredPosition = ((words[i].startPos + Vector2.right * words[i].spaceIndex - currentData.offset) * 49) * percent - Vector2.right * 24.5f * percent;
                }
                else
                {
                    go.transform.gameObject.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, 90);
                    go.transform.gameObject.GetComponent<RectTransform>().anchoredPosition = ((words[i].startPos + Vector2.down * words[i].spaceIndex - currentData.offset) * 49) * percent - Vector2.down * 24.5f * percent;
                }
                level.Add(go);
                go.SetActive(true);
            }
            for (int j = 0; j < words[i].letters.Length; j++)
            {
                Vector2 v2;
                if (words[i].ish)
                {
                    // Cell position in UI units is (grid cell - offset) * 49 * percent; with
                    // offset (1,-1) and percent 3, cell (0,0) lands at (-147, 147).
                    v2 = ((words[i].startPos + Vector2.right * j - currentData.offset) * 49) * percent;
                }
                else
                {
                    v2 = ((words[i].startPos + Vector2.down * j - currentData.offset) * 49) * percent;
                }
                GameObject go = null;
                // A cell already made for a crossing word is reused, so both words' lists hold the
                // same Letter and Set runs on it once per word.
                if (!answerDic.ContainsKey(v2))
                {
                    go = GameObject.Instantiate(letterPrefab, gameRoot.transform);
                    level.Add(go);
                    answerDic.Add(v2, go);
                }
                else
                {
                    go = answerDic[v2];
                }
                Letter letter = go.GetComponent<Letter>();
                answers[words[i].letters].Add(letter);
                letter.Set(words[i].letters, words[i].letters[j] + string.Empty, Letter.LetterState.empty, words[i].ish, this, j);
                go.SetActive(true);
                go.transform.gameObject.GetComponent<RectTransform>().anchoredPosition = v2;
            }
        }

        // Extra words get their own tile rows under Extra1 and Extra2, outside the grid. A first
        // extra word equal to a single space hides both rows.
        if (extraWords != null && extraWords.Length != 0 && !extraWords[0].Equals(" "))
        {
            for (int i = 0; i < extraWords.Length; i++)
            {
                answers[extraWords[i]] = new List<Letter>();
                for (int j = 0; j < extraWords[i].Length; j++)
                {
                    Letter letter = GameObject.Instantiate(extraLetterPrefab, i == 0 ? extra1 : extra2).GetComponent<Letter>();
                    letter.gameObject.SetActive(true);
                    answers[extraWords[i]].Add(letter);
                    level.Add(letter.gameObject);
                    letter.Set(extraWords[i], extraWords[i][j] + string.Empty, Letter.LetterState.empty, false, this, j);
                }
            }
        }
        else
        {
            extra1.gameObject.SetActive(false);
            extra2.gameObject.SetActive(false);
        }
        if (hasTip)
        {
            SetTip();
        }
        // CheckLeft removes words whose tiles already all hold the right letter before the first
        // word is selected.
        CheckLeft();
        CheckSkipOrComplete();
        if (answers.Count > 0)
        {
            SelestWord(answers.mList[0]);
        }
        // An extra word missing from answers gets its star animation; PlayStarAni does nothing if
        // that star is already saved.
        if (!answers.ContainsKey(extraWords[0]))
        {
            PlayStarAni(0);
        }
        if (!answers.ContainsKey(extraWords[1]))
        {
            PlayStarAni(1);
        }


        LoadingPanel LP = UIManager.GetPanelScript<LoadingPanel>();
        if (LP != null)
        {
            LP.ClosePanel();
        }
        #endregion
    }

    /// <summary>
    /// Reveals a few random letters as free hints. Tiles with both firstword and secondWord set are
    /// skipped. Each remaining tile has a 1 in 5 chance, since Range(0,5) yields 0..4. A word gets
    /// at most Length - 2 hints, so 3 for a five-letter word.
    /// </summary>
    void SetTip()
    {
        tipCount = new Dictionary<string, int>();

        PlayerPrefs.SetString("Tip" + levelID, "1");
        #region random
        foreach (KeyValuePair<string, List<Letter>> kv in answers)
        {
            foreach (Letter l in kv.Value)
            {
                if (!string.IsNullOrEmpty(l.firstword) && !string.IsNullOrEmpty(l.secondWord))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(l.firstword))
                {
                    if (!tipCount.ContainsKey(l.firstword))
                    {
                        tipCount[l.firstword] = 0;
                    }
                    if (tipCount[l.firstword] >= l.firstword.Length - 2)
                    {
                        continue;
                    }
                    if (UnityEngine.Random.Range(0, 5) == 0)
                    {
                        l.ShowTip(false);
                        tipCount[l.firstword]++;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Random order by repeated draws without replacement. It empties sourceList, so callers must
    /// use the returned list, and it expects at least one item.
    /// </summary>
    public List<string> randomList(List<string> sourceList)
    {
        List<string> resultList = new List<string>(sourceList.Count);
        do
        {
            int index = UnityEngine.Random.Range(0,sourceList.Count);
            resultList.Add(sourceList[index]);
            sourceList.RemoveAt(index); 
        } while (sourceList.Count > 0);
        return resultList;
    }

    void Rebuild()
    {
        // Ends the level as passed, unlocks the next level and cancels any pending generation.
        // LevelPanel opens from the loading panel's callback, which also hides this panel.
        TJGA.Stage_End(1);
        Player.main.MaxLevel = levelID + 1;
        TimerManager.Destroy("delayLoading");

        SoundControl.Instance.PlaySound("start");
        Action call = () =>
        {
            UIManager.CreatePanel<LevelPanel>(true);
            HideSelf();
            LoadingPanel LP = UIManager.GetPanelScript<LoadingPanel>();
            if (LP != null)
            {
                LP.ClosePanel();
            }
        };
        UIManager.CreatePanel<LoadingPanel>(true, call);
    }

    /// <summary>
    /// Regenerates the current image, found by name from imageID, at the chosen difficulty. With
    /// next false, the resulting Create installs the layout as this level, overwrites its saved
    /// record and then pre-generates the next one.
    /// </summary>
    void RebuildByDifficulty(int difficulty)
    {
        TimerManager.Destroy("delayLoading");
        if (_loopCreate != null)
            StopCoroutine(_loopCreate);
        foreach (GameObject go in level)
        {
            Destroy(go);
        }
        DeleteAll();
        lastSelectedstring = string.Empty;
        lastSelected = null;
        next = false;
        if (input != null)
        {
            foreach (InputLetter il in input)
            {
                Destroy(il.gameObject);
            }
            input.Clear();
            onAnswerLetter.Clear();
        }
        imageInfo = TemplateManager.GetTemplateData<ImageInfoData>().Query((ImageInfo II) =>
        {
            return II.Name == imageID;
        });
        _loopCreate = LoopCreate(imageInfo.ID, difficulty, false);
        StartCoroutine(_loopCreate);
    }

    public bool CheckInAnswers(string word)
    {
        return answers.ContainsKey(word);
    }

    /// <summary>
    /// Tiles of the selected word, in letter order.
    /// </summary>
    List<Letter> lastSelected;
    public string lastSelectedstring;
    List<InputLetter> input;
    /// <summary>
    /// Buttons whose letter is not in the selected word; RemoveTip marks these.
    /// </summary>
    List<InputLetter> wrongInput;
    public List<InputLetter> onAnswerLetter;
    /// <summary>
    /// Set by GetTarget when the tile it returns is the last empty one of the selected word.
    /// </summary>
    public bool needCheckAnswer;
    /// <summary>
    /// Every spawned tile and divider, destroyed before the tiles are rebuilt.
    /// </summary>
    public List<GameObject> level = new List<GameObject>();
    public List<LevelData> canCrossData = new List<LevelData>();

    /// <summary>
    /// Selecting the already selected word deselects it: its buttons are destroyed and Skip or
    /// Complete returns. Any other word becomes the selection: its tiles are highlighted, fresh
    /// buttons are built and the bottom buttons are hidden.
    /// </summary>
    public void SelestWord(string word)
    {
        if (lastSelected != null)
        {
            for (int i = 0; i < lastSelected.Count; i++)
            {
                lastSelected[i].OnCanceled();
            }
        }
        if (word.Equals(lastSelectedstring))
        {
            if (input == null)
                input = new List<InputLetter>();
            if (wrongInput == null)
                wrongInput = new List<InputLetter>();
            else
            {
                wrongInput.Clear();
            }
            foreach (InputLetter il in input)
            {
                Destroy(il.gameObject);
            }
            input.Clear();
            lastSelectedstring = string.Empty;
            CheckSkipOrComplete();

        }
        else
        {
            TipBtn.interactable = true;
            SkipBtn.SetActive(false);
            CompleteBtn.SetActive(false);
            Btn_ReSpin.gameObject.SetActive(false);
            CancelReSpin.gameObject.SetActive(false);
            lastSelected = answers[word];
            lastSelectedstring = word;
            for (int i = 0; i < lastSelected.Count; i++)
            {
                lastSelected[i].OnSelected();
            }
            CreateInputBtn(word);
            needCheckAnswer = false;
        }
    }

    void CheckSkipOrComplete()
    {
        TipBtn.interactable = false;
        // While the level-complete ReSpin offer is visible, the Skip and Complete buttons are left
        // as they are.
        if (Btn_ReSpin.gameObject.activeSelf) return;
        SkipBtn.SetActive(mainAnswers.Count != 0);
        CompleteBtn.SetActive(mainAnswers.Count == 0);
    }
    CellSizeFitter cellSizeFitter;
    public void CreateInputBtn(string word)
    {
        if (input == null)
            input = new List<InputLetter>();
        if (wrongInput == null)
            wrongInput = new List<InputLetter>();
        else
        {
            wrongInput.Clear();
        }
        foreach (InputLetter il in input)
        {
            Destroy(il.gameObject);
        }
        onAnswerLetter.Clear();
        input.Clear();
        string randomWord = string.Empty;
        // The shuffle is made once per word and cached, so buttons keep their order across
        // reselection.
        if (randomAnswer.ContainsKey(word))
        {
            randomWord = randomAnswer[word];
        }
        else
        {

            randomWord = RandomWord(word);
            randomAnswer[word] = randomWord;
        }

        // Letters already in the word's tiles. For each one, a single matching button is marked
        // with SetHasInput(false). Removing the letter from hasAnswer stops a repeated letter from
        // marking more buttons than there are filled tiles: "TREE" with one E filled marks one of
        // its two E buttons.
        List<string> hasAnswer = new List<string>();
        foreach (Letter l in lastSelected)
        {
            if (!string.IsNullOrEmpty(l.inputAnswer))
            {
                hasAnswer.Add(l.inputAnswer);
            }
        }

        cellSizeFitter.SetCellNum(randomWord.Length);
        for (int i = 0; i < randomWord.Length; i++)
        {
            InputLetter il = GameObject.Instantiate(inputPrefab, cellSizeFitter.transform).GetComponent<InputLetter>();
            il.gameObject.SetActive(true);
            il.Set(randomWord[i] + "", this);
            if (hasAnswer.Contains(randomWord[i] + ""))
            {
                il.SetHasInput(false);
                hasAnswer.Remove(randomWord[i] + "");
            }
            // Any button letter absent from the word is a decoy.
            if (!word.Contains(randomWord[i] + ""))
            {
                wrongInput.Add(il);
            }

            HadRemove.SetActive(false);
            if (hadRemoved.Contains(word))
            {
                HadRemove.SetActive(true);
                foreach (InputLetter item in wrongInput)
                {
                    item.SetHasInput(true);
                }
            }
            input.Add(il);
        }
    }


    private string RandomWord(string word)
    {
        // Adds decoys so the button count is even: 2 for even lengths, 3 for odd ones. "CAT" gets
        // 3 and "TREE" gets 2, six buttons each. Decoys come from A-Z minus the word's letters,
        // never repeat, and the result is shuffled.
        int random = word.Length % 2 == 0 ? 2 : 3;
        List<char> abc = new List<char>();
        for (int i = 0; i < 26; i++)
        {
            abc.Add((char)('A' + i));
        }
        for (int i = 0; i < word.Length; i++)
        {
            abc.Remove(word[i]);
        }
        for (int i = 0; i < random; i++)
        {
            char ch = abc[UnityEngine.Random.Range(0, abc.Count)];
            word += ch;
            abc.Remove(ch);
        }
        return randomList(word);
    }


    /// <summary>
    /// The same draw-without-replacement shuffle over characters; expects a non-empty string.
    /// </summary>
    public string randomList(string source)
    {
        List<char> source2 = new List<char>();
        for (int i = 0; i < source.Length; i++)
        {
            source2.Add(source[i]);
        }
        List<char> resultList = new List<char>(source.Length);
        do
        {
            int index = UnityEngine.Random.Range(0, source2.Count);
            resultList.Add(source2[index]);
            source2.RemoveAt(index);
        } while (source2.Count > 0);
        string temp = string.Empty;
        foreach (char ch in resultList)
        {
            temp += ch;
        }
        return temp;
    }

    /// <summary>
    /// Returns the first tile of the selected word with neither a placed button nor an answer, or
    /// null when none is left. needCheckAnswer becomes true only when that tile is the last empty
    /// one, so filling it completes the word.
    /// </summary>
    public Letter GetTarget()
    {
        int count = 0;
        foreach (Letter l in lastSelected)
        {
            if (l.inputLetter == null && string.IsNullOrEmpty(l.inputAnswer))
            {
                count++;
            }
        }
        foreach (Letter l in lastSelected)
        {
            if (l.inputLetter == null && string.IsNullOrEmpty(l.inputAnswer))
            {
                needCheckAnswer = (count == 1);
                return l;
            }
        }
        return null;
    }

    /// <summary>
    /// Awards extra-word star index+1 once. It saves the LevelStar key, adds a star and flies the
    /// icon to the first inactive slot. Levels 1 to 3 are skipped here; CheckCompleteStar grants
    /// their stars when the grid is cleared.
    /// </summary>
    private void PlayStarAni(int index)
    {
        if (levelID <= 3)
        {
            return;
        }
        if (PlayerPrefs.GetInt("LevelStar" + levelID + ":" + (index + 1)) == 0)
        {
            Player.main.Star++;
            getStarCount++;
            PlayerPrefs.SetInt("LevelStar" + levelID + ":" + (index + 1), 1);
            GameObject target = null;
            for (int i = 0; i < starTargets.Length; i++)
            {
                if (!starTargets[i].active)
                {
                    target = starTargets[i];
                    break;
                }
            }
            stars[index].FindChild("StarPar").SetActive(true);
            stars[index].transform.DOMove(target.transform.position, 1).OnComplete(() =>
            {
                SoundControl.Instance.PlaySound("StarInBar");
                target.transform.localScale = Vector3.zero;
                target.SetActive(true);
                target.transform.DOScale(Vector3.one * 1.1f, 0.3f).OnComplete(() =>
                {
                    target.transform.DOScale(Vector3.one, 0.05f);
                });
                SetStarText();
            });
        }
    }

    /// <summary>
    /// NextTip calls this with null; a non-null inputLetter is sent OnClick when the word is still
    /// wrong.
    /// </summary>
    public void CheckAnswer(InputLetter inputLetter)
    {
        needCheckAnswer = false;
        bool hasCorrect = true;
        foreach (Letter ltr in lastSelected)
        {
            // && binds tighter than ||, so a tile counts when its placed button carries the right
            // letter or its stored answer is already right, as after a hint or a solved crossing
            // word.
            hasCorrect &= (ltr.inputLetter != null && ltr.inputLetter.answer.Equals(ltr.currectletter) || ltr.currectletter.Equals(ltr.inputAnswer));
        }
        if (hasCorrect)
        {
            int pIndex = 0;
            foreach (Letter l in lastSelected)
            {
                l.inputAnswer = l.currectletter;
                l.SetState(Letter.LetterState.hasAnswer);
                l.PlaySuccess(pIndex);
                pIndex++;
            }
            bool isExtraWords = false;
            if (extraWords != null)
            {
                if (extraWords[0].Equals(lastSelectedstring))
                {
                    isExtraWords = true;
                    SoundControl.Instance.PlaySound("extrawin");
                    PlayStarAni(0);
                }
                else if (extraWords[1].Equals(lastSelectedstring))
                {
                    isExtraWords = true;
                    SoundControl.Instance.PlaySound("extrawin");
                    PlayStarAni(1);
                }
            }
            if (!isExtraWords)
            {
                SoundControl.Instance.PlaySound("win");
            }
            // Runs before the word is removed, so for a main word Count == 1 means it was the last one.
            if (!isExtraWords && mainAnswers.Count == 1)
            {
                SoundControl.Instance.PlaySound("clear");
                if (Player.main.MaxLevel > NormetiaAbtConfig<InsertAbt>.Get("levelClear_int").minLevel && !Player.Bo_NoAdv)
                {
                    NormetiaAbtConfig<InsertAbt>.Get("levelClear_int").CheckAndShow("levelClear_int");
                }
                CompleteBtn.transform.DOShakeScale(1f, 0.2f, 10, 90).OnComplete(() =>
                {
                    CompleteBtn.transform.localScale = Vector3.one;
                });
            }
            // Removal from mainAnswers happens after the last-word check above. CheckLeft then
            // drops crossing words whose tiles this word just completed.
            mainAnswers.Remove(lastSelectedstring);
            lastSelected = null;
            onAnswerLetter.Clear();
            foreach (InputLetter il in input)
            {
                Destroy(il.gameObject);
            }
            input.Clear();
            wrongInput.Clear();
            answers.Remove(lastSelectedstring);
            CheckLeft();

            CheckCompleteStar();
            // Selection moves to the first remaining grid word; extra words are never picked here.
            if (mainAnswers.Count > 0)
            {
                SelestWord(mainAnswers[0]);
            }
            else
            {
                CheckSkipOrComplete();
            }


        }
        else if (inputLetter != null)
        {
            inputLetter.OnClick();
        }
        else
        {
            // After a hint that did not finish the selection, other words may still have been
            // completed.
            CheckLeft();
        }
    }

    /// <summary>
    /// Runs when no grid words remain and the completion star (key ":0") is not yet saved. It pays
    /// 20 coins, shows the ReSpin offer, adds the star and lights its slot. Levels 1 to 3 also
    /// receive both extra-word stars here, because PlayStarAni skips them. MaxLevel is raised each
    /// time the grid is cleared, reward or not.
    /// </summary>
    public void CheckCompleteStar()
    {
        if (mainAnswers.Count == 0)
        {
            if (PlayerPrefs.GetInt("LevelStar" + levelID + ":" + 0) == 0)
            {
                if (levelID <= 3)
                {
                    PlayerPrefs.SetInt("LevelStar" + levelID + ":" + 1, 1);
                    PlayerPrefs.SetInt("LevelStar" + levelID + ":" + 2, 1);
                    Player.main.Star += 2;
                    getStarCount += 2;
                }

                // The animation starts before the 20 coins are added, so it counts up from the old
                // total.
                StartCoroutine(PlayCoinGetAni(CompleteCoin.gameObject.transform.position));
                Player.main.Coin += 20;


                Btn_ReSpin.gameObject.SetActive(true);
                CancelReSpin.gameObject.SetActive(true);
                Player.main.Star++;
                getStarCount++;
                PlayerPrefs.SetInt("LevelStar" + levelID + ":" + 0, 1);

                if (levelID <= 3)
                {
                    starTargets[0].transform.localScale = Vector3.zero;
                    starTargets[0].SetActive(true);
                    starTargets[0].transform.DOScale(Vector3.one * 1.1f, 0.3f).OnComplete(() =>
                    {
                        starTargets[0].transform.DOScale(Vector3.one, 0.05f);
                    });
                    starTargets[1].transform.localScale = Vector3.zero;
                    starTargets[1].SetActive(true);
                    starTargets[1].transform.DOScale(Vector3.one * 1.1f, 0.3f).OnComplete(() =>
                    {
                        starTargets[1].transform.DOScale(Vector3.one, 0.05f);
                    });
                    starTargets[2].transform.localScale = Vector3.zero;
                    starTargets[2].SetActive(true);
                    starTargets[2].transform.DOScale(Vector3.one * 1.1f, 0.3f).OnComplete(() =>
                    {
                        starTargets[2].transform.DOScale(Vector3.one, 0.05f);
                    });

                }
                else
                {
                    GameObject target = null;
                    for (int i = 0; i < starTargets.Length; i++)
                    {
                        if (!starTargets[i].active)
                        {
                            target = starTargets[i];
                            break;
                        }
                    }
                    target.transform.localScale = Vector3.zero;
                    target.SetActive(true);
                    target.transform.DOScale(Vector3.one * 1.1f, 0.3f).OnComplete(() =>
                    {
                        target.transform.DOScale(Vector3.one, 0.05f);
                    });
                }
                SetStarText();
            }
            Player.main.MaxLevel = levelID + 1;
        }
    }

    /// <summary>
    /// Counts the saved keys ":0", ":1" and ":2" and lights that many slots from the first.
    /// Completion plus one extra word shows "2/3" with slots 0 and 1 lit.
    /// </summary>
    void SetStarText()
    {
        int num = 0;
        for (int i = 0; i < starTargets.Length; i++)
        {
            if (PlayerPrefs.GetInt("LevelStar" + levelID + ":" + i) == 1)
            {
                num++;
            }
        }
        for (int i = 0; i < num; i++)
        {
            starTargets[i].SetActive(true);
        }
        starText.text = num + "/3";
    }


    /// <summary>
    /// Like SkipLevel without the cost; OnOpen offers it only on replays of earlier levels.
    /// </summary>
    public void FreeSkipLevel()
    {
        TJGA.PlayLog("FreeSkip");

        TJGA.Stage_End(0);
        SoundControl.Instance.PlaySound("start");
        Player.main.MaxLevel = levelID + 1;
        DeleteAll();
        TimerManager.Destroy("delayLoading");

        Action call = () =>
        {
            UIManager.CreatePanel<LevelPanel>(true);
            HideSelf();
            LoadingPanel LP = UIManager.GetPanelScript<LoadingPanel>();
            if (LP != null)
            {
                LP.ClosePanel();
            }
        };
        UIManager.CreatePanel<LoadingPanel>(true, call);
    }

    public void SkipLevel()
    {
        TJGA.PlayLog("SureSkip");

        // Costs 200 coins. If CheckGold fails, it has already opened the shop, and the dialog just
        // closes.
        if (CheckGold(200))
        {
            TJGA.Resource_Flows("SkipLevel",200,1);
            TJGA.Stage_End(0);
            SoundControl.Instance.PlaySound("start");
            Player.main.MaxLevel = levelID + 1;
            DeleteAll();
            TimerManager.Destroy("delayLoading");

            Action call = () =>
            {
                UIManager.CreatePanel<LevelPanel>(true);
                HideSelf();
                LoadingPanel LP = UIManager.GetPanelScript<LoadingPanel>();
                if (LP != null)
                {
                    LP.ClosePanel();
                }
            };
            UIManager.CreatePanel<LoadingPanel>(true, call);
        }
        else
        {
            CloseSkipBG();
        }
    }

    /// <summary>
    /// Deducts gold when affordable and returns true; an exact balance passes, so 120 with 120
    /// coins leaves 0. Otherwise it opens the shop and returns false without charging.
    /// </summary>
    bool CheckGold(int gold)
    {
        if (gold > Player.main.Coin)
        {
            TJGA.Resource_Sink("GoldNotEnough");
            UIManager.CreatePanel<ShopPanel>(true);
            SoundControl.Instance.PlaySound("open");
            return false;
        }
        Player.main.Coin -= gold;
        return true;
    }

    /// <summary>
    /// Marks at most one button per call: the first unused one showing tipLetter.
    /// </summary>
    public void OnTip(string tipLetter)
    {
        foreach (InputLetter il in input)
        {
            if (!il.isHasInput() && il.answer.Equals(tipLetter))
            {
                il.SetHasInput(true);
                return;
            }
        }
    }

    /// <summary>
    /// Finds words whose tiles all hold the correct answer, plays their success effect and removes
    /// them from answers and mainAnswers. Keys are collected first and removed in a second loop, so
    /// answers is not changed while it is being enumerated.
    /// </summary>
    void CheckLeft()
    {
        List<string> temp = new List<string>();
        foreach (KeyValuePair<string, List<Letter>> kv in answers)
        {
            bool bo = true;
            foreach (Letter ltr in kv.Value)
            {
                bo &= ltr.currectletter.Equals(ltr.inputAnswer);
            }
            if (bo)
            {
                temp.Add(kv.Key);
            }
        }
        foreach (string str in temp)
        {
            List<Letter> list = answers[str];
            int pIndex = 0;
            foreach (Letter l in list)
            {
                l.inputAnswer = l.currectletter;
                l.SetState(Letter.LetterState.hasAnswer);
                l.PlaySuccess(pIndex);
                pIndex++;
            }
            answers.Remove(str);
            mainAnswers.Remove(str);
        }
    }
    void DeleteAll()
    {
    }

    public void ShowVideoGet(Vector3 pos)
    {
        // Coin animation from pos without the CompleteCoin panel.
        StartCoroutine(PlayCoinGetAni(pos,false));
    }

    public void ADExtra()
    {
        // Closes the ReSpin offer, shows Complete and plays the coin animation.
        Btn_ReSpin.gameObject.SetActive(false);
        CancelReSpin.gameObject.SetActive(false);
        CompleteBtn.SetActive(true);
        StartCoroutine(PlayCoinGetAni(CompleteCoin.gameObject.transform.position));
    }
}
