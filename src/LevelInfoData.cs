/*
 * Describes one puzzle level, read from XML as semicolon-separated strings, and the table that
 * indexes levels by their string id. Init turns the raw strings into arrays and vectors. InitPos
 * builds the word positions separately, so posList stays null until InitPos is called.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Assets.Scripts.Launch.Template;
using UnityEngine;

[Serializable]
[XmlType("level")]
public class LevelBuild : ITemplate<string>
{
    [SerializeField] private string _id;

    [SerializeField] private string _letters;

    /// <summary>
    /// The XmlIgnore fields hold parsed forms filled by Init and are not read from XML.
    /// </summary>
    [XmlIgnore] public string[] lettersList;

    [SerializeField] private string _answers;

    [XmlIgnore] public string[] answersList;

    [SerializeField] private string _offset;

    [XmlIgnore] public Vector2 offsetv2;

    [SerializeField] private string _size;

    [XmlIgnore] public Vector2 sizev2;

    [SerializeField] private string _pos;

    [XmlIgnore] public List<WordPos> posList;

    [SerializeField] private string _bonuswords;
    [XmlIgnore] public string[] bonuswordsList;
    #region implemented abstract members of ITemplate

    public string GetKey()
    {
        return this.id;
    }

    #endregion

    [XmlAttribute("id")]
    public string id
    {
        get { return _id; }
        set { _id = value; }
    }

    [XmlAttribute("letters")]
    public string letters
    {
        get { return _letters; }
        set { _letters = value; }
    }

    [XmlAttribute("answers")]
    public string answers
    {
        get { return _answers; }
        set { _answers = value; }
    }

    [XmlAttribute("offset")]
    public string offset
    {
        get { return _offset; }
        set { _offset = value; }
    }

    [XmlAttribute("size")]
    public string size
    {
        get { return _size; }
        set { _size = value; }
    }

    [XmlAttribute("pos")]
    public string pos
    {
        get { return _pos; }
        set { _pos = value; }
    }

    [XmlAttribute("bonuswords")]
    public string bonuswords
    {
        get { return _bonuswords; }
        set { _bonuswords = value; }
    }

    /// <summary>
    /// letters and answers must be non-null. bonuswordsList stays null when bonuswords is null or
    /// empty, so readers must check it.
    /// </summary>
    public void Init()
    {
        lettersList = letters.Split(';');
        answersList = answers.Split(';');
        if (!string.IsNullOrEmpty(bonuswords))
        {
            bonuswordsList = bonuswords.Split(';');
        }
        offsetv2 = UtilTools.ParseVector2(offset);
        sizev2 = UtilTools.ParseVector2(size);
    }

    /// <summary>
    /// Each semicolon-separated piece of pos becomes one WordPos, in order.
    /// </summary>
    public void InitPos()
    {
        var tempList = pos.Split(';');
        posList = new List<WordPos>();
        for (int i = 0; i < tempList.Length; i++)
        {
            posList.Add(new WordPos(tempList[i]));
        }
    }
}

public class LevelBuildData : TemplateDict<string, LevelBuild>
{
    public LevelBuildData()
    {
    }

    /// <summary>
    /// Only builds the id lookup; per-level parsing in LevelBuild.Init runs through InitTemplates,
    /// which calls Init on every row.
    /// </summary>
    public override void Init()
    {

        base.Init();
    }
}
