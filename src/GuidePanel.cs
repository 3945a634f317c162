/*
 * Shows one guide page, chosen by index from the opening parameters, with a fade-and-scale
 * entrance, and reports the step through TJGA.Guide_Step; any of the three OK buttons closes it
 * with the reverse animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GuidePanel : PanelLogic
{
    Text text;
    CanvasGroup CG;
    Transform Tran_Board;

    public GuidePanel() : base("GuidePanel")
    {
    }

    protected override void OnInit()
    {

    }

    protected override void OnOpen(object[] showParams)
    {
        CG = gameObject.FindChild<CanvasGroup>("BG");
        Tran_Board = gameObject.FindChild<Transform>("Root");
        Tran_Board.localScale = Vector3.zero;
        CG.DOKill();
        CG.alpha = 0;
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        Tran_Board.DOScale(1, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);
        text = gameObject.FindChild<Text>("Text");
        // showParams[0] must be a boxed int; it picks the child of Root, counted from 0, to
        // activate.
        int idx = (int)showParams[0];
        TJGA.Guide_Step(idx.ToString());
        Tran_Board.GetChild(idx).gameObject.SetActive(true);
        BindButton("OKBtn1", ClosePanel, UIBase.ButtonAniType.shake);
        BindButton("OKBtn2", ClosePanel, UIBase.ButtonAniType.shake);
        BindButton("OKBtn3", ClosePanel, UIBase.ButtonAniType.shake);
    }

    void ClosePanel()
    {
        // Stops a fade-in still running before the fade-out; HideSelf runs after the 0.2 s
        // scale-down.
        CG.DOKill();
        CG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
        Tran_Board.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            HideSelf();
        });
    }
}
