/*
 * Runs a settings popup that fades in a dark mask and, after a 0.05 s delay, slides ScaleRoot to
 * StartPoint; closing is allowed only once that slide has finished. The panel subscribes to the
 * player's music and sound change events so the on/off icons follow the stored flags, and it
 * removes those subscriptions in OnClose. Closing slides ScaleRoot to EndPoint, fades the mask,
 * runs an optional callback and then hides the panel. The back-to-level button uses that callback
 * to show a loading panel, which in turn opens LevelPanel.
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
using DG.Tweening;

public class SettingPanel : PanelLogic
{
    public GameObject LevelPrefab;
    public Transform LevelContent;
    public List<GameObject> level;
    Image MaskBG;
    CanvasGroup Texts;
    /// <summary>
    /// Blocks closing during an animation. It stays false from init until the opening slide
    /// completes, and goes back to false the moment a close starts, so taps during either slide are
    /// ignored.
    /// </summary>
    bool canClose;
    CanvasGroup ScaleRoot;
    Button[] items;
    Transform StartPoint;
    Transform EndPoint;
    GameObject SoundOpen;
    GameObject SoundClose;
    GameObject MusicOpen;
    GameObject MusicClose;
    Text CoinText;
    Button backToLevel;
    public SettingPanel() : base("SettingPanel")
    {

    }
    protected override void OnInit()
    {
        StartPoint = gameObject.FindChild<Transform>("StartPoint");
        EndPoint = gameObject.FindChild<Transform>("EndPoint");
        MaskBG = gameObject.FindChild<Image>("MaskBG");
        Texts = gameObject.FindChild<CanvasGroup>("Texts");
        backToLevel = gameObject.FindChild<Button>("BackToLevel");
        CoinText = gameObject.FindChild<Text>("CoinText");
        // The text is set once at init from Star and is not refreshed while the panel stays open.
        CoinText.text = "x" + Player.main.Star;
        SoundOpen = gameObject.FindChild("SoundOpen");
        SoundClose = gameObject.FindChild("SoundClose");
        MusicOpen = gameObject.FindChild("MusicOpen");
        MusicClose = gameObject.FindChild("MusicClose");
        canClose = false;
        Texts.alpha = 0f;
        ScaleRoot = gameObject.FindChild<CanvasGroup>("ScaleRoot");
        MaskBG.DOFade(0.75f, 0.2f);
        BindButton("Close", delegate { ClosePanel(); }, UIBase.ButtonAniType.shake, false, false);
        // Stops any tween still running on ScaleRoot so the delayed opening slide does not fight a
        // leftover one.
        ScaleRoot.DOKill(false);
        TimerManager.AddDelayTimer("delayDOMoveSettingPanel", 0.05f, delegate
        {
            ScaleRoot.transform.DOMove(StartPoint.transform.position, 0.2f).OnComplete(delegate
            {
                canClose = true;
            });
        });
        Player.main.musicChange.AppendCalls(new UserDelegate.OnCallBack(OnMusicChange));
        Player.main.soundChange.AppendCalls(new UserDelegate.OnCallBack(OnSoundChange));
        // Called directly once, with a null argument the handlers never read, so the icons match
        // the stored flags before any change event fires.
        OnMusicChange(null);
        OnSoundChange(null);
        // Subtracting from 1 turns 0 into 1 and 1 into 0. The icons are redrawn through the
        // soundChange subscription, not here.
        BindButton("SoundButton", delegate { Player.main.SoundOpen = 1 - Player.main.SoundOpen; }, UIBase.ButtonAniType.shake, false, false);
        BindButton("MusicButton", delegate { Player.main.MusicOpen = 1 - Player.main.MusicOpen; SoundControl.Instance.PlaySoundBG("bgm1", 1); }, UIBase.ButtonAniType.shake, false, false);
        // The back button is shown only when no LevelPanel exists.
        backToLevel.gameObject.SetActive(!UIManager.HasPanel<LevelPanel>());
        BindButton(backToLevel, BackToLevel);
        BindButton("MaskBG", delegate { ClosePanel(); }, UIBase.ButtonAniType.shake, false, false);
        BindButton("Link", PrivacyPolicy);
    }

    void OnMusicChange(object[] musicChange)
    {
        // The Open object shows when the flag is 0 and the Close object shows otherwise, so
        // exactly one of the pair is active.
        MusicOpen.SetActive(Player.main.MusicOpen == 0); MusicClose.SetActive(Player.main.MusicOpen != 0);
    }

    void OnSoundChange(object[] musicChange)
    {
        SoundOpen.SetActive(Player.main.SoundOpen == 0); SoundClose.SetActive(Player.main.SoundOpen != 0);
    }

    void BackToLevel()
    {
        // The work runs inside the close callback, so it starts only after the exit slide ends and
        // just before HideSelf. If canClose is false, nothing happens at all.
        ClosePanel(() =>
        {
            SoundControl.Instance.PlaySound("start");
            TimerManager.Destroy("delayLoading");

            // Passed to the loading panel. It opens LevelPanel, hides any GamePanel, then closes
            // the loading panel itself. Each lookup is null-checked, so a missing panel is
            // skipped.
            Action action = () => {
                UIManager.CreatePanel<LevelPanel>();

                GamePanel _game = UIManager.GetPanelScript<GamePanel>();
                if (_game != null)
                    _game.HideSelf();
                LoadingPanel li = UIManager.GetPanelScript<LoadingPanel>();
                if (li != null)
                {
                    li.ClosePanel();
                }
            };
            UIManager.CreatePanel<LoadingPanel>(true, action);
        });
    }
    protected override void OnOpen(params object[] showParams)
    {
    }

    public void ClosePanel(Action closeAct = null)
    {
        // Ignores the call while the panel is still sliding in or already closing, so closeAct
        // also never runs in that case.
        if (!canClose)
            return;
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
    protected override void OnClose(bool pushSelf)
    {
        Player.main.musicChange.RemoveCalls(new UserDelegate.OnCallBack(OnMusicChange));
        Player.main.soundChange.RemoveCalls(new UserDelegate.OnCallBack(OnSoundChange));
    }

    /// <summary>
    /// Opens a platform-specific policy page on iOS and Android. On any other platform the button
    /// does nothing.
    /// </summary>
    public void PrivacyPolicy()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                Application.OpenURL("https://privacy.example/policy/policy-AS-ios.html");
                break;
            case RuntimePlatform.Android:
                Application.OpenURL("https://privacy.example/policy/policy-GP-android.html");
                break;
        }
    }
}
