/*
 * A base for panels. Its helpers find children by name through FindChild and bind click handlers,
 * texts and sprites, and the materials gathered by FindMaterial are destroyed together by
 * DestoryImageMaterial.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBase : MonoBehaviour
{
    public enum ButtonAniType
    {
        none,
        shake,
    }

    private List<Material> imageMaterials = new List<Material>();

    protected void BindButton(string name, UnityAction action, ButtonAniType aniType = ButtonAniType.none, bool removeOld = false, bool once = false, int playSound = 0)
    {
        BindButton(gameObject.FindChild<Button>(name), action, aniType, removeOld, 0, playSound);
    }

    /// <summary>
    /// playSound: the click sound, Sounds/{playSound}; 0 plays none.
    /// </summary>
    protected void BindButton(Button button, UnityAction action, ButtonAniType aniType = ButtonAniType.none, bool removeOld = false, int times = 0, int playSound = 0)
    {
        // RemoveAllListeners drops only listeners added from code. Persistent listeners set up in
        // the Inspector stay.
        if (removeOld)
            button.onClick.RemoveAllListeners();
        Vector3 scale = button.transform.localScale;
        button.onClick.AddListener(() =>
        {
            if (aniType == ButtonAniType.shake)
            {
                // Each shake ends on the scale the button had when bound, so quick presses don't add up.
                button.transform.DOShakeScale(0.3f, 0.2f, 10, 90).OnComplete(() =>
                {
                    button.transform.localScale = scale;
                });
            }
            // The shake and the sound both start before action runs. For example, a playSound of 3
            // plays the sound named "3".
            if (playSound != 0)
                SoundControl.Instance.PlaySound(playSound.ToString());
            action();
        });
    }

    protected void BindText(string name, string text)
    {
        gameObject.FindChild<Text>(name).text = text;
    }

    protected void BindImage(string name, string path, bool nativeSize)
    {
        Image image = gameObject.FindChild<Image>(name);
        BindImage(image, path);
        // SetNativeSize runs after the new sprite is assigned, so the image takes that sprite's
        // size.
        if (nativeSize)
            image.SetNativeSize();
    }

    protected void BindImage(Image image, string path)
    {
        // If nothing is found at path, Resources.Load returns null and the image ends up with no
        // sprite.
        image.sprite = Resources.Load<Sprite>(path);
    }

    /// <summary>
    /// Collects the materials the panel's images carry, so DestoryImageMaterial can free them on close.
    /// </summary>
    protected void FindMaterial(Transform root)
    {
        foreach (Image image in root.GetComponentsInChildren<Image>(true))
        {
            // Contains keeps a material shared by several images from being listed, and later
            // destroyed, more than once.
            if (image.material != null && !imageMaterials.Contains(image.material))
                imageMaterials.Add(image.material);
        }
    }

    protected void DestoryImageMaterial()
    {
        foreach (Material material in imageMaterials)
        {
            Destroy(material);
        }
        // Clearing the list means a second call destroys nothing.
        imageMaterials.Clear();
    }
}
