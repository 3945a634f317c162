/*
 * Gives the panels below their shared behaviour. Init asks UIManager for the panel's layer,
 * registers top-layer panels and turns the layer into a canvas sorting order. Open and Close track
 * isShowing and call virtual hooks that subclasses override. Open runs OnOpen only when the panel
 * is not already showing; a repeat open goes to OnRefresh instead. Close runs OnClose only while
 * the panel is showing.
 */
using System;
using Assets.Script.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelLogic : UIBase
{
    public PanelLogic(string prefabId)
    {
        _panelName = prefabId;
    }
    //Panel Config
    private string _panelName;

    //Panel State
    public bool isShowing = false;

    public bool bDestoryOnHide = false;
    public string panelName { get { return _panelName; } }

    /// <summary>
    /// This is the sorting order applied to the panel's Canvas; setting UIFlag writes it through
    /// ChangeFlag.
    /// </summary>
    public int uiFlag = 1;
    public int UIFlag { get { return uiFlag; } set { uiFlag = value; ChangeFlag(); } }

    public bool isSound = true;

    public void Init(string panelName)
    {
        _panelName = panelName;

        UILayer layer = UIManager.GetPanelLayer(this);

        bDestoryOnHide = true;

        // Top panels are added to UIManager.topPanels before UpdateUIFlag runs, because
        // UpdateUIFlag asks UIManager for this panel's top-panel index.
        if (layer == UILayer.Top)
        {
            UIManager.topPanels.Add(this);
        }

        UpdateUIFlag(layer);
        OnInit();
    }

    private void UpdateUIFlag(UILayer flag)
    {
        // A top-layer panel is offset by its index, so with index 2 the flag becomes the Top value
        // plus 2; a higher index gives a higher sorting order.
        if (flag == UILayer.Top)
            flag = (UILayer)((int)flag + UIManager.GetTopPanelIndex(this));

        UIFlag = (int)flag;
    }
    public void UpdateUIFlag()
    {
        UILayer layer = UIManager.GetPanelLayer(this);
        UpdateUIFlag(layer);
    }

    public virtual void Open(params object[] showParams)
    {
        gameObject.SetActive(true);
        if (!isShowing)
        {
            isShowing = true;
            // An exception from OnOpen or FindMaterial is logged, and UIManager.OnPanelOpenFunc
            // still runs afterwards.
            try
            {
                OnOpen(showParams);
                FindMaterial(transform);
            }
            catch (Exception ex)
            {
                LogSystem.LogError(ex);
            }
        }
        else
        {
            OnRefresh(showParams);
        }
        UIManager.OnPanelOpenFunc(this);
    }

    public virtual void Close(bool pushSelf = true)
    {
        if (isShowing)
        {
            isShowing = false;
            OnClose(pushSelf);
            DestoryImageMaterial();
        }
    }

    protected virtual void PlayOpenAudio()
    {
    }

    protected virtual void OnInit() { }

    protected virtual void OnOpen(object[] showParams) { }


    protected virtual void OnClose(bool pushSelf) { }

    protected virtual void OnRefresh(object[] showParams) { }

    protected virtual void OnClick(GameObject sender, object param) { }

    protected virtual void OnClickClose() { }

    public void HideSelf(bool backPanel)
    {
        UIManager.HidePanel(this);
    }

    public void HideSelf()
    {
        UIManager.HidePanel(this);
    }

    public bool IsShow()
    {
        return isShowing;
    }
    //Private Method
    private void ChangeFlag()
    {
        // Unity's overloaded null check makes this return early once the component has been
        // destroyed.
        if (this == null || gameObject == null)
            return;
        Canvas canvas = gameObject.GetComponent<Canvas>();

        if (canvas != null)
        {
            canvas.overrideSorting = true;
            canvas.sortingOrder = uiFlag;
        }
    }
}
