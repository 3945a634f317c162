/*
 * A start screen whose StartGame button is bound on each open; pressing it creates the LevelPanel
 * and then hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPanel : PanelLogic
{

    public StartPanel() : base("StartPanel")
    {

    }

    protected override void OnInit()
    {

    }

    protected override void OnOpen(object[] showParams)
    {
        BindButton("StartGame", GoLevelPanel, ButtonAniType.shake);
    }

    public void GoLevelPanel()
    {
        UIManager.CreatePanel<LevelPanel>(true);
        HideSelf();
    }
}
