/*
 * A level-clear overlay. Opening it layers its renderers and texts above the panel canvas and
 * fades in a dim backdrop and the texts. A later tap on the backdrop plays the book's closing
 * animation and hides the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WinPanel : PanelLogic
{
    int next;
    public WinPanel() : base("WinPanel")
    {

    }

    protected override void OnInit()
    {

    }

    protected override void OnOpen(object[] showParams)
    {
        next = (int)showParams[0];
        var renderes = Extensions.FindChild(gameObject, "Renderers").GetComponentsInChildren<Renderer>();
        // Renderers sort one above the panel canvas and the Texts canvas two above it, so the
        // texts draw over the renderers; with order 10 they get 11 and 12.
        var sorting = GetComponent<Canvas>().sortingOrder;
        Extensions.FindChild<Canvas>(gameObject, "Texts").sortingOrder = sorting + 2;
        for (int i = 0; i < renderes.Length; i++)
        {
            renderes[i].sortingOrder = sorting + 1;
        }

        blackImage = Extensions.FindChild<Image>(gameObject, "BlackBG");
        blackImage.color = new Color(0, 0, 0, 0);
        blackImage.DOFade(0.5f, 0.8f);
        BindButton("BlackBG", Next, ButtonAniType.shake);
        // Taps are ignored until the texts finish fading in, which takes a 0.3 s delay plus a 0.3
        // s fade.
        canclick = false;
        canvasGroup = Extensions.FindChild<CanvasGroup>(gameObject, "Texts");
        canvasGroup.DOFade(1, 0.3f).SetDelay(0.3f).OnComplete(() =>
                {
                    canclick = true;
                });
    }
    CanvasGroup canvasGroup;
    Image blackImage;
    bool canclick = false;
    void Next()
    {
        if (canclick == false)
            return;
        // The flag is cleared at once, so repeated taps during the close do nothing. The panel
        // hides 0.3 s after the text fade-out completes.
        canclick = false;
        Animator ani = Extensions.FindChild<Animator>(gameObject, "Book");
        ani.Play("CloseLevelClear");
        blackImage.DOFade(0f, 0.8f);
        canvasGroup.DOFade(0, 0.3f).OnComplete(() =>
        {
            TimerManager.AddDelayTimer("waitCloseLevelClear", 0.3f, args =>
            {
                HideSelf();
            });
        });
    }
}
