/*
 * Wraps the synchronous Resources.Load and calls back at once with the asset; when nothing is
 * found at path, the callback is not invoked.
 */
using System;
using UnityEngine;

public class ResourceManager
{
    public static void LoadGameObject(string path, Action<GameObject> callback)
    {
        GameObject rawAsset = Resources.Load(path) as GameObject;
        if (rawAsset != null)
        {
            callback(rawAsset);
        }
    }

    public static void LoadRes(string path, Action<object[]> callback)
    {
        var temp = Resources.Load(path);
        if (temp != null)
        {
            callback(new object[] { temp });
        }
    }
}
