/*
 * Cloud transition panel: opening slides both clouds to the centre in 0.4 s, then runs the action
 * passed as the first show parameter; ClosePanel slides them apart again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : PanelLogic
{
    public LoadingPanel() : base("LoadingPanel") { }

    RectTransform leftCloud;
    RectTransform rightCloud;

    protected override void OnInit()
    {
        leftCloud = gameObject.FindChild<RectTransform>("LeftCloud");

        rightCloud = gameObject.FindChild<RectTransform>("RightCloud");
    }

    protected override void OnOpen(params object[] showParams)
    {
        // showParams[0] must be a System.Action, or the cast fails.
        System.Action action = (System.Action)showParams[0];

        leftCloud.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutCubic);
        rightCloud.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            action();
        });
    }

    public void ClosePanel(System.Action closeAct = null)
    {
        leftCloud.DOAnchorPosX(-600, 0.4f).SetEase(Ease.InCubic);
        // Only the right cloud's tween carries the callback; both last 0.4 s, so closeAct runs as
        // the clouds finish, before HideSelf.
        rightCloud.DOAnchorPosX(600, 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            if (closeAct != null)
            {
                closeAct();
            }
            HideSelf();
        });
    }

    protected override void OnClose(bool pushSelf)
    {

    }
}
