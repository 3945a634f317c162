/*
 * Holds a table of rows of type T, filled from XML or from line-based text, plus a lookup from
 * each row's key to its row. Build, BuildString or BuildIni fill data, Init builds the lookup, and
 * GetTemplate, Visit, Query and QueryAll read it. Several readers go through InstanceDic, which
 * only Init and the Build methods set, so one of those must run first.
 */
using Assets.Scripts.Launch.Template;
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

public class TemplateDict<K, T> : TemplateData where T : class
{
    public T[] data;
    private Dictionary<K, T> dataMap = new Dictionary<K, T>();
    /// <summary>
    /// Points at this instance once Init or a Build method has run, and is null before that.
    /// </summary>
    protected TemplateDict<K, T> InstanceDic;

    public override void Init()
    {
        InstanceDic = this;
        // With no data the lookup stays empty and OnFinished is not called.
        if (InstanceDic.data != null)
            InitInternal();
    }

    public override void Build(TextAsset text)
    {
        InstanceDic = this;
        var list = PluginXmlUtil.Deserialize(typeof(MyList<T>), text.text) as MyList<T>;
        data = list.ToArray();
    }

    public override void BuildString(string text)
    {
        InstanceDic = this;
        var list = PluginXmlUtil.Deserialize(typeof(MyList<T>), text) as MyList<T>;
        data = list.ToArray();
    }

    /// <summary>
    /// Lines are split on CRLF only. If any '=' appears, each line is split at its first '='. For
    /// example, 'title=Hi[n]there' gives Key 'title' and Value 'Hi', a newline and 'there'. A line
    /// with no '=' or with an empty side is dropped. Without any '=', each line is both key and
    /// value. T needs a parameterless constructor and public Key and Value string properties.
    /// </summary>
    public override void BuildIni(string text)
    {
        InstanceDic = this;
        List<T> dataList = new List<T>();
        if (text.Contains("="))  //用以区分文档内容是否有等号
        {
            var totalData = text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < totalData.Length; i++)
            {
                T newData = (T)Activator.CreateInstance(typeof(T));
                var dataType = newData.GetType();

                var unitData = totalData[i].Split(new[] { "=" }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (unitData.Length == 2)
                {
                    var keyProperty = dataType.GetProperty("Key");
                    keyProperty.SetValue(newData, unitData[0], null);

                    var valueProperty = dataType.GetProperty("Value");
                    valueProperty.SetValue(newData, unitData[1].Replace("[n]", "\n"), null);
                    dataList.Add(newData);
                }
            }
        }
        else
        {
            var totalData = text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < totalData.Length; i++)
            {
                T newData = (T)Activator.CreateInstance(typeof(T));
                var dataType = newData.GetType();

                var keyProperty = dataType.GetProperty("Key");
                keyProperty.SetValue(newData, totalData[i], null);

                var valueProperty = dataType.GetProperty("Value");
                valueProperty.SetValue(newData, totalData[i], null);
                dataList.Add(newData);
            }
        }
        data = dataList.ToArray();
    }


    public override IEnumerable<object> GetData()
    {
        if (InstanceDic.data == null)
        {
            yield break;
        }
        foreach (T t in InstanceDic.data)
        {
            yield return t;
        }
        yield break;
    }

    public override bool isEmpty()
    {
        return data == null || data.Length == 0;
    }

    protected bool InitInternal()
    {
        var dic = InstanceDic;
        dic.dataMap.Clear();
        int index = 0;
        // Rows are counted from 1 for the warning. A repeated key keeps the first row, and the
        // later row is skipped without OnRowFinished.
        foreach (var obj in dic.data)
        {
            index++;
            // Each row must implement ITemplate<K>, or the cast throws.
            K key = ((ITemplate<K>)obj).GetKey();
            if (dic.dataMap.ContainsKey(key))
            {
                LogSystem.LogWarning(string.Format("Dumplicated key {0} at {1} template, row {2}，<color=#FF00000>请相关策划注意！！！</color>", key, typeof(T).Name, index));
                continue;
            }
            dic.dataMap.Add(key, obj);
            OnRowFinished(obj);
        }
        OnFinished();
        return true;
    }

    public override void InitTemplates()
    {
        // Walks data rather than the lookup, so rows skipped as duplicates are initialized too.
        foreach (var temp in data)
        {
            ((ITemplate<K>)temp).Init();
        }
    }
    protected virtual void OnRowFinished(T template)
    {
    }

    protected virtual void OnFinished()
    {
    }

    public T GetTemplate(K entry)
    {
        T ret = default(T);

        // Returns null on a miss; the warning is skipped when the key prints as an empty string.
        if (!InstanceDic.dataMap.TryGetValue(entry, out ret))
        {
            if (!string.IsNullOrEmpty(entry.ToString()))
            {
                LogSystem.LogWarning(string.Format("Can't find data with {0} at {1} template，<color=#FF00000>请相关策划注意！！！</color>", entry, typeof(T)));
            }
        }
        return ret;
    }

    public override T[] GetAll()
    {
        // Returns the stored array itself, so changes to it affect this table.
        return this.data;
    }

    public bool HasTemplate(K entry)
    {
        return dataMap.ContainsKey(entry);
    }

    public void Visit(Action<T> func)
    {
        // Runs over the lookup, which holds one row per distinct key and stays empty until Init
        // builds it.
        if (dataMap != null && null != func)
        {
            foreach (T temp in dataMap.Values)
            {
                func(temp);
            }
        }
    }

    public T[] QueryAll(Func<T, bool> func)
    {
        List<T> ret = new List<T>();
        if (dataMap != null && null != func)
        {
            foreach (T temp in dataMap.Values)
            {
                if (func(temp))
                {
                    ret.Add(temp);
                }
            }
        }
        return ret.ToArray();
    }

    /// <summary>
    /// Returns the first matching row in dictionary order, or null if none matches.
    /// </summary>
    public T Query(Func<T, bool> func)
    {
        if (dataMap != null && null != func)
        {
            foreach (T temp in InstanceDic.dataMap.Values)
            {
                if (func(temp))
                {
                    return temp;
                }
            }
        }
        return default(T);
    }


}
