using System.Collections.Generic;
using UnityEngine;

public static class UIManager
{
    /// <summary>
    /// Live panels, the most recently opened last.
    /// </summary>
    public static List<PanelLogic> panels = new List<PanelLogic>();

    /// <summary>
    /// Panels on the Top layer; each sorts at Top plus its index, so the last one draws above.
    /// </summary>
    public static List<PanelLogic> topPanels = new List<PanelLogic>();

    private static Transform root;

    private static Transform Root
    {
        get
        {
            if (root == null)
                root = new GameObject("UIRoot").AddComponent<Canvas>().transform;
            return root;
        }
    }

    /// <summary>
    /// Returns null when the prefab is missing. show false makes the panel without opening it.
    /// </summary>
    public static T CreatePanel<T>(bool show = true, params object[] showParams) where T : PanelLogic
    {
        T panel = GetPanelScript<T>();
        if (panel == null)
        {
            string name = typeof(T).Name;
            ResourceManager.LoadGameObject(ResourceDefine.UIPath + name, prefab =>
            {
                GameObject go = GameObject.Instantiate(prefab, Root);
                go.name = name;
                panel = go.AddComponent<T>();
                // Listed before Init, since OnInit may open other panels that look for it.
                panels.Add(panel);
                panel.Init(name);
            });
        }
        if (panel != null && show)
            panel.Open(showParams);
        return panel;
    }

    public static T GetPanelScript<T>() where T : PanelLogic
    {
        // Drops panels destroyed from outside, e.g. by a scene reset.
        panels.RemoveAll(p => p == null);
        topPanels.RemoveAll(p => p == null);
        return panels.Find(p => p is T) as T;
    }

    public static bool HasPanel<T>() where T : PanelLogic
    {
        return GetPanelScript<T>() != null;
    }

    public static void HidePanel(PanelLogic panel)
    {
        panel.Close();
        if (!panel.bDestoryOnHide)
        {
            panel.gameObject.SetActive(false);
            return;
        }
        panels.Remove(panel);
        if (topPanels.Remove(panel))
            topPanels.ForEach(p => p.UpdateUIFlag());
        GameObject.Destroy(panel.gameObject);
    }

    public static UILayer GetPanelLayer(PanelLogic panel)
    {
        switch (panel.panelName)
        {
            case "MainPanel":
            case "StartPanel":
            case "LevelPanel":
            case "GamePanel":
                return UILayer.Normal;
            case "GuidePanel":
                return UILayer.Guide;
            case "TipPanel":
                return UILayer.SystemTip;
            case "LoadingPanel":
                return UILayer.Loading;
            default:
                return UILayer.Top;
        }
    }

    public static int GetTopPanelIndex(PanelLogic panel)
    {
        return topPanels.IndexOf(panel);
    }

    /// <summary>
    /// An opened panel comes to the front: last in panels and, on the Top layer, above the other
    /// pop-ups.
    /// </summary>
    public static void OnPanelOpenFunc(PanelLogic panel)
    {
        if (panels.Remove(panel))
            panels.Add(panel);
        if (topPanels.Remove(panel))
        {
            topPanels.Add(panel);
            topPanels.ForEach(p => p.UpdateUIFlag());
        }
    }
}
