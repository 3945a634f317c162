/*
 * Defines the base ScriptableObject for loaded tables, whose methods do nothing by default, and a
 * key/value row type.
 */
using Assets.Scripts.Launch.Template;
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class TxtTemplate : ITemplate<string>
{
    [SerializeField]
    private string _Key;

    [SerializeField]
    private string _Value;

    /// <summary>
    /// BuildIni sets Key and Value by reflection through these property names, so renaming them
    /// breaks text-table loading.
    /// </summary>
    public string Key
    {
        get { return _Key; }
        set { _Key = value; }
    }

    public string Value
    {
        get { return _Value; }
        set { _Value = value; }
    }

    public virtual string GetKey()
    {
        return _Key;
    }

    public virtual void Init()
    {
    }
}

[Serializable]
public class TemplateData : ScriptableObject
{
    public TemplateData()
    {
    }

    public virtual void Build(TextAsset text)
    {
    }

    public virtual void BuildString(string text)
    {
    }

    public virtual void BuildIni(string text)
    {
    }

    public virtual void Init()
    {
    }

    public virtual void InitTemplates()
    {
    }

    public virtual IEnumerable<object> GetData()
    {
        yield break;
    }

    public virtual object[] GetAll()
    {
        return null;
    }

    /// <summary>
    /// Reports empty by default; TemplateDict overrides this to check its rows.
    /// </summary>
    public virtual bool isEmpty()
    {
        return true;
    }
}
