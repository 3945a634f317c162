/*
 * Defines a table row that holds a semicolon-separated word list, and a table class that parses
 * each row's words after loading so callers can draw two different random words.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Assets.Scripts.Launch.Template;
using UnityEngine;

[Serializable]
[XmlType("Property")]
public class ExtraInfo : ITemplate<int>
{
    [SerializeField]
    private int _ID;
    [SerializeField]
    private string _Words;

    [XmlIgnore]
    public List<string> totleWords = new List<string>();
    #region implemented abstract members of ITemplate

    public int GetKey()
    {
        return this.ID;
    }

    #endregion
    [XmlAttribute("ID")]
    public int ID
    {
        get { return _ID; }
        set { _ID = value; }
    }

    [XmlAttribute("Words")]
    public string Words
    {
        get { return _Words; }
        set { _Words = value; }
    }


    public void Init()
    {
    }

    /// <summary>
    /// Splits Words on ';' and keeps only entries of six characters or fewer, so 'cat;elephant'
    /// adds only 'cat'. Entries are appended to the list, not replaced.
    /// </summary>
    public void InitWords()
    {
        var words = Words.Split(';');
        for (int i = 0; i < words.Length; i++)
        {
            if (words[i].Length <= 6)
            {
                totleWords.Add(words[i]);
            }
        }
    }

    public string[] GetRandom2Word()
    {
        var words = new string[2];
        words[0] = totleWords[UnityEngine.Random.Range(0, totleWords.Count)];
        // The loop ends only once the second pick differs from the first, so totleWords must hold
        // at least two distinct words.
        while (words[1] == null || words[0].Equals(words[1]))
        {
            words[1] = totleWords[UnityEngine.Random.Range(0, totleWords.Count)];
        }
        return words;
    }
}

public class ExtraInfoData : TemplateDict<int, ExtraInfo>
{
    public ExtraInfoData()
    {
    }

    /// <summary>
    /// The base call builds the key lookup first, and then each row's word list is parsed.
    /// </summary>
    public override void Init()
    {
        base.Init();
        for (int i = 0; i < this.data.Length; i++)
        {
            this.data[i].InitWords();
        }
    }
}
