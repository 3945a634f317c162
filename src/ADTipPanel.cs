/*
 * Shows a popup that offers free coins for watching a video, with an animated open and close. On
 * open, it fades in the background and scales up the board, then builds the message from the
 * RewardVideoAbt entry for the award id passed as the first show parameter. It also binds the
 * Cancel and Watch buttons. Watch calls the click variant for "dwnldHint_video" and the plain
 * variant otherwise, passing the world position of coinFactory, then closes the panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class ADTipPanel : PanelLogic
{
    Text text;
    CanvasGroup CG;
    Transform Tran_Board;
    string awardID;
    GameObject coinFactory;

    public ADTipPanel() : base("ADTipPanel") { }

    protected override void OnInit()
    {

    }

    protected override void OnOpen(object[] showParams)
    {
        coinFactory = gameObject.FindChild("coinFactory");
        CG = gameObject.FindChild<CanvasGroup>("BG");
        Tran_Board = gameObject.FindChild<Transform>("Root");
        // The board starts at zero scale and the background at alpha 0 so both tweens grow in from
        // nothing, and DOKill stops any fade still running from a previous close.
        Tran_Board.localScale = Vector3.zero;
        CG.DOKill(false);
        CG.alpha = 0;
        // SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
        // is 0.
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        Tran_Board.DOScale(1, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);
        text = gameObject.FindChild<Text>("Text");
        // showParams[0] must be a string award id, and it picks both the config entry and which
        // coin amount the text shows.
        awardID = (string)showParams[0];
        if (awardID.Equals("dwnldHint_video"))
        {
            text.text = UtilTools.StringBuilder("Watch and click a video to get <color=yellow>", NormetiaAbtConfig<RewardVideoAbt>.Get(awardID).dwnldFreeCoins, "</color> free coins!");
        }
        else
        {
            text.text = UtilTools.StringBuilder("Watch a video to get <color=yellow>", NormetiaAbtConfig<RewardVideoAbt>.Get(awardID).freeCoins, "</color> free coins!");
        }

        base.BindButton("Cancel", ClosePanel, UIBase.ButtonAniType.shake);
        base.BindButton("Watch", Watch, UIBase.ButtonAniType.shake);
    }

    void Watch()
    {
        if (awardID.Equals("dwnldHint_video"))
        {
            NormetiaAbtConfig<RewardVideoAbt>.Get(awardID).CheckAndShowClickAD(awardID, coinFactory.transform.position);
        }
        else 
        {
            NormetiaAbtConfig<RewardVideoAbt>.Get(awardID).CheckAndShow(awardID, coinFactory.transform.position);
        }
        ClosePanel();
    }

    void ClosePanel()
    {
        CG.DOKill(false);
        CG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
        // HideSelf runs only when the 0.2 s scale-out completes, so the panel stays visible during
        // the close animation.
        Tran_Board.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(()=> {
            HideSelf();
        });
    }
}
