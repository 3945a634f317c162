/*
 * Parses a picture's word table into difficulty buckets and builds the answer list for a level. An
 * answer list starts with one word drawn from a difficulty pool tied to the level and is topped up
 * with random other words until the level's word count is reached. ImageInfoData parses every row
 * after the base lookup is built. GetAnswerByLevel uses GetTempListByLevel for the level-based
 * pick and GetOthers for the filler, and GetOthers removes from the list it draws from.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Assets.Scripts.Launch.Template;
using UnityEngine;

[Serializable]
[XmlType("Property")]
public class ImageInfo : ITemplate<int>
{
    [SerializeField]
    private int _ID;
    [SerializeField]
    private string _Name;
    [SerializeField]
    private string _Words;
    [SerializeField]
    private string _ExtraWords;

    /// <summary>
    /// Maps each difficulty number found in Words to the words that carry it.
    /// </summary>
    [XmlIgnore]
    public DictionaryEx<int, List<string>> words = new DictionaryEx<int, List<string>>();
    public List<string> totleWords = new List<string>();
    /// <summary>
    /// Words whose difficulty is 5 or lower, used as filler for levels 1 and 2.
    /// </summary>
    public List<string> lowDiffWords = new List<string>();
    [XmlIgnore]
    public List<string> extraWords = new List<string>();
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

    [XmlAttribute("Name")]
    public string Name
    {
        get { return _Name; }
        set { _Name = value; }
    }

    [XmlAttribute("Words")]
    public string Words
    {
        get { return _Words; }
        set { _Words = value; }
    }

    [XmlAttribute("ExtraWords")]
    public string ExtraWords
    {
        get { return _ExtraWords; }
        set { _ExtraWords = value; }
    }


    public void Init()
    {
    }

    /// <summary>
    /// Words has the form word:difficulty;word:difficulty. For example, 'sun:3;moon:6' puts sun in
    /// words[3], totleWords and lowDiffWords, and puts moon in words[6] and totleWords only. Each
    /// entry must contain ':' followed by an integer, or parsing throws. The lists are cleared
    /// first, so a second call rebuilds them rather than duplicating entries.
    /// </summary>
    public void InitWords()
    {
        totleWords.Clear();
        words.Clear();
        extraWords.Clear();
        lowDiffWords.Clear();
        var wordEntries = Words.Split(';');
        for (int i = 0; i < wordEntries.Length; i++)
        {
            var word = wordEntries[i].Split(':');
            var key = int.Parse(word[1]);
            totleWords.Add(word[0]);
            if (key <= 5)
            {
                lowDiffWords.Add(word[0]);
            }
            if (this.words.ContainsKey(key))
            {
                this.words[key].Add(word[0]);
            }
            else
            {
                this.words[key] = new List<string>();
                this.words[key].Add(word[0]);
            }
        }
        var extraWordEntries = ExtraWords.Split(';');
        for (int i = 0; i < extraWordEntries.Length; i++)
        {
            this.extraWords.Add(extraWordEntries[i]);
        }
    }

    public string[] GetRandom2Word()
    {
        var words = new string[2];
        words[0] = extraWords[UnityEngine.Random.Range(0, extraWords.Count)];
        while (words[1] == null || words[0].Equals(words[1]))
        {
            words[1] = extraWords[UnityEngine.Random.Range(0, extraWords.Count)];
        }
        return words;
    }

    /// <summary>
    /// The target size is 5, 8, 6 or 7 words for levels 1 to 4, and 0 for any other level. The
    /// answer word comes from difficulty level+3. For example, level 2 draws one word from words[5]
    /// and words[4] combined, then draws seven more from lowDiffWords, leaving out that word.
    /// </summary>
    public List<string> GetAnswerByLevel(int level)
    {
        var id = level + 3;
        var totle = 0;
        switch (level)
        {
            case 1:
                totle = 5;
                break;
            case 2:
                totle = 8;
                break;
            case 3:
                totle = 6;
                break;
            case 4:
                totle = 7;
                break;
        }
        var answers = new List<string>();
        for (int i = 0; i < 1; i++)
        {
            var listtemp = GetTempListByLevel(id - i, 1);
            if (listtemp != null)
            {
                for (int j = 0; j < listtemp.Count; j++)
                {
                    answers.Add(listtemp[j]);
                }
            }
        }
        var others = new List<string>();
        // Filler for the two easiest levels comes only from low-difficulty words, while later
        // levels may use any word.
        if (level <= 2)
        {
            foreach (var item in lowDiffWords)
            {
                if (!answers.Contains(item))
                {
                    others.Add(item);
                }
            }
        }
        else
        {
            foreach (var item in totleWords)
            {
                if (!answers.Contains(item))
                {
                    others.Add(item);
                }
            }
        }
        // GetOthers removes each word it draws from others, so filler words do not repeat, but
        // others must still hold enough words to reach totle.
        do
        {
            var listtemp = GetOthers(others, totle - answers.Count);
            if (listtemp != null)
            {
                for (int j = 0; j < listtemp.Count; j++)
                {
                    answers.Add(listtemp[j]);
                }
            }
        } while (answers.Count < totle);
        return answers;
    }


    /// <summary>
    /// Returns null when _count is 0 or when no word has difficulty level. Otherwise it pools that
    /// difficulty with level-1 and draws up to _count distinct entries, stopping early if the pool
    /// runs out.
    /// </summary>
    public List<string> GetTempListByLevel(int level, int _count)
    {
        var count = 0;
        if (_count == 0)
        {
            return null;
        }
        var listtemp = new List<string>();
        if (words.ContainsKey(level))
        {
            for (int i = 0; i < words[level].Count; i++)
            {
                listtemp.Add(words[level][i]);
            }
        }
        else
        {
            return null;
        }
        if (words.ContainsKey(level - 1))
        {
            for (int i = 0; i < words[level - 1].Count; i++)
            {
                listtemp.Add(words[level - 1][i]);
            }
        }
        var list = new List<string>();
        do
        {
            count++;
            var r = UnityEngine.Random.Range(0, listtemp.Count);
            list.Add(listtemp[r]);
            listtemp.RemoveAt(r);
        } while (count < _count && listtemp.Count != 0);
        return list;
    }

    /// <summary>
    /// Draws exactly _count entries at random and removes each one from the caller's list, so
    /// others must hold at least _count items. Returns null when _count is 0.
    /// </summary>
    public List<string> GetOthers(List<string> others,int _count)
    {
        var count = 0;
        if (_count == 0)
        {
            return null;
        }
        var list = new List<string>();
        do
        {
            count++;
            var r = UnityEngine.Random.Range(0, others.Count);
            list.Add(others[r]);
            others.RemoveAt(r);
        } while (count < _count);
        return list;
    }
}

public class ImageInfoData : TemplateDict<int, ImageInfo>
{
    public ImageInfoData()
    {
    }

    /// <summary>
    /// Requires data to be set; the base call fills the key lookup before each row's words are
    /// parsed.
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
