using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data of level
/// </summary>
public class LevelData
{
    public static List<string> needRemove = new List<string>();

    public string level;
    public char[] letters;//load
    public List<string> answers;//load
    public List<WordPos> wordPos;
    public List<string> bonuswords;//load
    public int up;
    public int down;
    public int left;
    public int right;

    //新格式
    public int width;
    public int height;
    public Vector2 offset;
    public string levelTotleInfo;

    public LevelData() { }

    /// <summary>
    /// Init by data of new version
    /// </summary>
    public LevelData(string _level, string _letters, string _answers)
    {
        // Empty entries, such as from a trailing ';', are dropped, so "CAT;DOG;" gives two
        // answers.
        string[] answerArray = _answers.Split(';');
        answers = new List<string>();
        for (int i = 0; i < answerArray.Length; i++)
        {
            if (!string.IsNullOrEmpty(answerArray[i])) answers.Add(answerArray[i]);
        }

        string[] lettersArray = _letters.Split(';');
        // Sized to every split piece, so an empty piece leaves a '\0' slot instead of shrinking
        // the array.
        letters = new char[lettersArray.Length];
        for (int i = 0; i < lettersArray.Length; i++)
        {
            if (!string.IsNullOrEmpty(lettersArray[i])) letters[i] = lettersArray[i][0];
        }

        level = _level;
    }

    /// <summary>
    /// Init by S file
    /// </summary>
    public LevelData(string _level, string _letters, string _answers, string _bonuswords = "")
    {
        level = _level;
        letters = _letters.ToCharArray();

        // Any of the digits 1 to 4 ends a word; the last piece after the final digit is always
        // skipped, so a word without a closing digit is lost.
        string[] answerArray = _answers.Split("1234".ToCharArray());
        answers = new List<string>();
        for (int i = 0; i < answerArray.Length - 1; i++)
        {
            if (!string.IsNullOrEmpty(answerArray[i])) answers.Add(answerArray[i]);
        }

        if (!string.IsNullOrEmpty(_bonuswords))
        {
            // Spaces are stripped before splitting; bonuswords stays null when no bonus string is
            // given.
            string[] wordsArray = _bonuswords.Replace(" ", string.Empty).Split("1234".ToCharArray());
            bonuswords = new List<string>();
            for (int i = 0; i < wordsArray.Length - 1; i++)
            {
                if (!string.IsNullOrEmpty(wordsArray[i])) bonuswords.Add(wordsArray[i]);
            }
        }
    }

    /// <summary>
    /// Build the data of letters save to file
    /// </summary>
    public string BuildLettersInfo()
    {
        string s = string.Empty;
        for (int i = 0; i < letters.Length; i++)
        {
            // Relies on s being empty only before the first item; an empty first item would make
            // the next one drop its ';' separator.
            if (string.IsNullOrEmpty(s))
            {
                s += letters[i];
            }
            else
            {
                s += (";" + letters[i]);
            }
        }

        return s;
    }

    /// <summary>
    /// Build the data of answers save to file
    /// </summary>
    public string BuildAnswersInfo()
    {
        string s = string.Empty;
        for (int i = 0; i < answers.Count; i++)
        {
            if (string.IsNullOrEmpty(s))
            {
                s += answers[i];
            }
            else
            {
                s += (";" + answers[i]);
            }
        }

        return s;
    }

    /// <summary>
    /// Build the data of bonusword save to file
    /// </summary>
    public string BuildBonuswordsInfo()
    {
        string s = string.Empty;
        // Null and empty lists both yield an empty string.
        if (bonuswords == null || bonuswords.Count == 0) return s;
        for (int i = 0; i < bonuswords.Count; i++)
        {
            if (string.IsNullOrEmpty(s))
            {
                s += bonuswords[i];
            }
            else
            {
                s += (";" + bonuswords[i]);
            }
        }
        return s;
    }

    /// <summary>
    /// [New Data] Build the offset of levle save to file
    /// </summary>
    public string BuildOffsetInfo()
    {
        return UtilTools.Vector2String(offset);
    }

    /// <summary>
    /// [New Data] Build the data of wordPos save to file
    /// </summary>
    public string BuildPosInfo()
    {
        string s = string.Empty;
        for (int i = 0; i < wordPos.Count; i++)
        {
            if (string.IsNullOrEmpty(s))
            {
                s += wordPos[i].ToS();
            }
            else
            {
                s += (";" + wordPos[i].ToS());
            }
        }

        return s;
    }

    /// <summary>
    /// [New Data] Build the size of level save to file
    /// </summary>
    public string BuildSize()
    {
        // Written as "width,height", for example "5,7".
        return width + "," + height;
    }
}
