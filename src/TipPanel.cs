/*
 * A message popup. On each open it plays the fade-and-scale entry and shows the string passed as
 * the first open parameter. It also binds OKBtn to the reverse tween followed by HideSelf.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipPanel : PanelLogic
{
    Text text;
    CanvasGroup CG;
    Transform Tran_Board;
    public TipPanel() : base("TipPanel")
    {

    }

    protected override void OnInit()
    {
    }

    protected override void OnOpen(object[] showParams)
    {
        CG = Extensions.FindChild<CanvasGroup>(gameObject, "BG");
        Tran_Board = Extensions.FindChild<Transform>(gameObject, "Root");
        Tran_Board.localScale = Vector3.zero;
        CG.DOKill();
        CG.alpha = 0;
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        Tran_Board.DOScale(1, 0.2f).SetUpdate(true).SetEase(Ease.OutExpo);
        text = Extensions.FindChild<Text>(gameObject, "Text");
        // showParams must hold a string at index 0. The cast throws for any other type, and
        // indexing throws for an empty array.
        text.text = (string)showParams[0];
        BindButton("OKBtn", () =>
        {
            CG.DOKill();
            CG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InExpo);
            Tran_Board.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
            {
                HideSelf();
            });
        }
        , ButtonAniType.shake);
    }
}
