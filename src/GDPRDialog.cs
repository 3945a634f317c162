/*
 * Wires the Accept and Reject buttons in Awake. Either click passes true or false to every
 * callback added with AddCallback and then destroys the dialog, so it answers at most once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 隐私授权弹窗
/// </summary>
public class GDPRDialog : MonoBehaviour
{
    Action<bool> callbacks;

    void Awake()
    {
        gameObject.FindChild<Button>("Accept").onClick.AddListener(() => Answer(true));
        gameObject.FindChild<Button>("Reject").onClick.AddListener(() => Answer(false));
    }

    public void AddCallback(Action<bool> callback)
    {
        callbacks += callback;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    void Answer(bool yes)
    {
        if (callbacks != null)
        {
            callbacks(yes);
        }
        Destroy(gameObject);
    }
}
