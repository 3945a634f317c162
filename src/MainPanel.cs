/*
 * Start screen whose OK button covers the screen with the loading clouds, then opens the level
 * map, hides itself and parts the clouds again.
 */
using UnityEngine;

public class MainPanel : PanelLogic
{
    public MainPanel() : base("MainPanel") { }

    protected override void OnInit()
    {

    }

    protected override void OnOpen(params object[] showParams)
    {
        BindButton("OKBtn", () =>
        {
            System.Action onAllAnimateEnd = () =>
            {
                UIManager.CreatePanel<LevelPanel>(true);

                HideSelf();

                // The loading panel is looked up here rather than kept, and ClosePanel is skipped
                // if it is not found.
                var loadingPanel = UIManager.GetPanelScript<LoadingPanel>();

                if (loadingPanel != null)
                {
                    loadingPanel.ClosePanel();
                }
            };

            UIManager.CreatePanel<LoadingPanel>(true, onAllAnimateEnd);

            SoundControl.Instance.PlaySound("start");
        }, UIBase.ButtonAniType.shake, false, false);
    }
}
