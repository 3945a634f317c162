/*
 * Modal panel that plays an intro in OnInit: it darkens the backdrop and grows the mask from zero
 * to 792 height, then fades in the texts, while the content scales and fades in. ClosePanel
 * reverses this and is accepted only after the intro has finished.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PrizePanel : PanelLogic
{
    public PrizePanel() : base("PrizePanel") { }

    public GameObject LevelPrefab;

    public Transform LevelContent;

    public List<GameObject> level;

    Image blackImage;
    Image MaskBG;
    CanvasGroup Texts;
    /// <summary>
    /// False until the mask finishes growing, and again from the moment closing starts, so repeated
    /// close taps are ignored.
    /// </summary>
    bool canClose;
    CanvasGroup ScaleRoot;

    protected override void OnInit()
    {
        blackImage = gameObject.FindChild<Image>("BlackBG");
        MaskBG = gameObject.FindChild<Image>("MaskBG");
        Texts = gameObject.FindChild<CanvasGroup>("Texts");
        canClose = false;

        blackImage.color = new Color(0, 0, 0, 0);
        blackImage.DOFade(0.5f, 0.8f);

        Texts.alpha = 0;

        ScaleRoot = gameObject.FindChild<CanvasGroup>("ScaleRoot");

        MaskBG.rectTransform.sizeDelta = new Vector2(552, 0);
        MaskBG.rectTransform.DOSizeDelta(new Vector2(552, 792), 0.4f).OnComplete(() =>
        {
            Texts.DOFade(1, 0.4f);

            canClose = true;
        });

        BindButton("Close", () =>
        {
            ClosePanel();

        }, UIBase.ButtonAniType.shake, false, false);

        ScaleRoot.transform.localScale = Vector3.zero;

        ScaleRoot.DOKill();

        ScaleRoot.alpha = 0;

        // SetUpdate(true) lets these tweens run regardless of Time.timeScale.
        ScaleRoot.DOFade(1, 0.4f).SetUpdate(true).SetEase(Ease.Linear);

        ScaleRoot.transform.DOScale(0.9f, 0.4f).SetUpdate(true).SetEase(Ease.OutBack);
    }

    protected override void OnOpen(params object[] showParams)
    {

    }

    public void ClosePanel(System.Action closeAct = null)
    {
        if (!canClose)
        {
            return;
        }

        canClose = false;

        // The outro waits for the texts to fade out. When the mask finishes shrinking it runs
        // closeAct and then HideSelf, while the fade tween deactivates the object when it
        // completes.
        Texts.DOFade(0, 0.4f).OnComplete(() =>
        {
            blackImage.DOFade(0, 0.4f);

            ScaleRoot.transform.DOScale(Vector3.zero, 0.4f).SetUpdate(true).SetEase(Ease.InBack);
            ScaleRoot.DOFade(0, 0.4f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });

            MaskBG.rectTransform.DOSizeDelta(new Vector2(552, 0), 0.4f).OnComplete(() =>
            {
                if (closeAct != null)
                {
                    closeAct();
                }

                HideSelf();
            });
        });
    }
}
