using UnityEngine;

public static class Extensions
{
    public static GameObject FindChild(this GameObject go, string name)
    {
        Transform child = Search(go.transform, name);
        return child == null ? null : child.gameObject;
    }

    public static T FindChild<T>(this GameObject go, string name) where T : Component
    {
        return go.transform.FindChild<T>(name);
    }

    public static T FindChild<T>(this Transform parent, string name) where T : Component
    {
        Transform child = Search(parent, name);
        return child == null ? null : child.GetComponent<T>();
    }

    /// <summary>
    /// Find on the parent first, then the same search in each child, depth first.
    /// </summary>
    private static Transform Search(Transform parent, string name)
    {
        Transform found = parent.Find(name);
        if (found != null)
            return found;
        foreach (Transform child in parent)
        {
            found = Search(child, name);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// Keeps the local position, rotation and scale, as a UI element placed under the parent.
    /// </summary>
    public static void AttachTo(this Transform transform, Transform parent)
    {
        transform.SetParent(parent, false);
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        Vector3 position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }
}
