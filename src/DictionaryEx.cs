/*
 * Keeps keys in first-insertion order in mList beside the dictionary; the hiding members keep both
 * in step only when called through a DictionaryEx reference.
 */
using System.Collections.Generic;

/// <summary>
/// A dictionary that also keeps its keys in insertion order in mList.
/// </summary>
public class DictionaryEx<TKey, TValue> : Dictionary<TKey, TValue>
{
    public List<TKey> mList = new List<TKey>();

    public new TValue this[TKey key]
    {
        get { return base[key]; }
        set
        {
            // Only a new key is appended, so overwriting keeps its place.
            if (!ContainsKey(key))
                mList.Add(key);
            base[key] = value;
        }
    }

    public new void Add(TKey key, TValue value)
    {
        base.Add(key, value);
        mList.Add(key);
    }

    public new bool Remove(TKey key)
    {
        mList.Remove(key);
        return base.Remove(key);
    }

    public new void Clear()
    {
        base.Clear();
        mList.Clear();
    }
}
