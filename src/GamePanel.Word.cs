/*
 * Lays out crossword answers on an integer grid. Each Words object holds one answer with its
 * spaces removed, a start cell, a direction flag (ish true runs along +x, false runs along -y) and
 * a map from its own letter index to the word crossing it there. CheckBind places a word against
 * one that is already placed. It tries each shared letter, turns the new word perpendicular,
 * records the crossing on both words, then asks CheckHaveDuplicate whether the spot touches any
 * other placed word in the shared static nextWords list; a rejected spot is undone. ToString and
 * BuildWord turn a placement into the text "x,y,d" and back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class GamePanel
{
    /// <summary>
    /// Words of the level now on screen; GamePanel fills it from a saved record or from a finished
    /// layout.
    /// </summary>
    public static List<Words> words = new List<Words>();
    /// <summary>
    /// Words of the layout being generated. Every overlap check in this class scans this list, so
    /// it must hold the words being placed.
    /// </summary>
    public static List<Words> nextWords = new List<Words>();
    public class Words
    {
        public string letters;
        public Vector2 startPos;
        /// <summary>
        /// Maps a letter index of this word to the word that crosses it at that letter; CheckBind
        /// refuses a target that already has two entries.
        /// </summary>
        public Dictionary<int, Words> binded;
        /// <summary>
        /// True once the word has a start cell, from BuildWord or a successful CheckBind; only such
        /// words serve as anchors or obstacles.
        /// </summary>
        public bool inited;
        /// <summary>
        /// True for a word running along +x, false for one running down along -y; ToString saves
        /// these as 0 and 1.
        /// </summary>
        public bool ish;
        /// <summary>
        /// Index of the first space in the original text, which after the spaces are removed is the
        /// index of the letter that follows it: "ICE CREAM" gives 3, pointing at the second C of
        /// "ICECREAM". Stays 0 when there is no space.
        /// </summary>
        public int spaceIndex;
        /// <summary>
        /// Text as given, spaces kept, so it can be saved and rebuilt with BuildWord.
        /// </summary>
        public string oriLetter;
        /// <summary>
        /// Bounding box of this word's cells, refreshed by CheckHaveDuplicate. All four start at 0,
        /// so the box always includes the origin cell.
        /// </summary>
        public int up;
        public int down;
        public int left;
        public int right;
        /// <summary>
        /// Leaves every field at its default, with binded never created; BuildWord must fill the
        /// word before use.
        /// </summary>
        public Words()
        {
        }
        public Words(string s)
        {
            // For "ICE CREAM", oriLetter keeps the space, letters becomes "ICECREAM" and
            // spaceIndex 3.
            oriLetter = s;
            if (s.Contains(" "))
            {
                spaceIndex = s.IndexOf(" ");
                s = s.Replace(" ", string.Empty);
            }
            letters = s;
            binded = new Dictionary<int, Words>();
            inited = false;
            up = down = left = right = 0;
        }

        public string ToString()
        {
            // Writes the placement as "x,y,d", d being 0 across and 1 down; a word starting at
            // (2,0) and running down gives "2,0,1".
            return startPos.x + "," + startPos.y + "," + (ish ? 0 : 1);
        }

        /// <summary>
        /// Reverses ToString: letter is the saved original text and temp the "x,y,d" field, so
        /// "2,0,1" yields startPos (2,0) and ish false. The word is marked placed without any
        /// CheckBind.
        /// </summary>
        public void BuildWord(string letter, string temp)
        {
            oriLetter = letter;
            if (oriLetter.Contains(" "))
            {
                spaceIndex = letter.IndexOf(" ");
                letter = letter.Replace(" ", string.Empty);
            }
            letters = letter;
            string[] xx = temp.Split(new char[] { ',' });
            ish = xx[2].Equals("0");
            startPos = UtilTools.ParseVector2(xx[0] + "," + xx[1]);
            inited = true;
        }

        /// <summary>
        /// Tries to cross this word with target. It walks target letters i and own letters j and
        /// takes the first equal pair whose spot passes CheckHaveDuplicate. On success this word is
        /// placed, with inited set and the crossing recorded on both words. Returns false if the
        /// target is unplaced, already has two crossings, or no pair fits.
        /// </summary>
        public bool CheckBind(Words target)
        {
            if (target.binded.Count >= 2)
            {
                return false;
            }
            if (!target.inited)
            {
                return false;
            }
            for (int i = 0; i < target.letters.Length; i++)
            {
                for (int j = 0; j < letters.Length; j++)
                {
                    // A pair is usable only when the target has no crossing at i or at either
                    // neighbour of i, so two words never cross the target on adjacent letters.
                    if (target.letters[i].Equals(letters[j]) && !target.binded.ContainsKey(i)
                        && !target.binded.ContainsKey(i - 1) && !target.binded.ContainsKey(i + 1) && target.binded.Count < target.letters.Length)
                    {
                        // The new word always runs perpendicular to its target.
                        ish = !target.ish;
                        if (ish)
                        {
                            if (target.ish)
                            {
                                startPos = target.startPos + Vector2.right * i - Vector2.right * j;
                            }
                            else
                            {
                                startPos = target.startPos + Vector2.down * i - Vector2.right * j;
                            }
                        }
                        else
                        {
                            if (target.ish)
                            {
                                // Puts this word's letter j on the target's cell i. With target
                                // "CAT" across from (0,0) and this "TEA", i=2 and j=0 give start
                                // (2,0), so TEA runs down through (2,-1) and (2,-2); i=1 and j=2
                                // (the A's) give start (1,2).
                                startPos = target.startPos + Vector2.right * i - Vector2.down * j;
                            }
                            else
                            {
                                startPos = target.startPos + Vector2.down * i - Vector2.down * j;
                            }
                        }
                        // The crossing is recorded before the check because CheckInOthers ignores
                        // a word whose binded map already holds this one; that lets the partner
                        // share the crossing cell.
                        target.binded.Add(i, this);
                        binded.Add(j, target);
                        if (CheckHaveDuplicate())
                        {
                            // Undo the tentative crossing and keep scanning later letter pairs.
                            target.binded.Remove(i);
                            binded.Remove(j);
                        }
                        else
                        {
                            inited = true;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when this placement collides with or touches any inited word in nextWords other
        /// than its crossing partner. Every cell must be off that word and off the cells just past
        /// its ends. A cell that is not a crossing must also have free perpendicular neighbours, so
        /// words never run side by side. The cells just before this word's start and past its end
        /// must be free too. The bounding-box fields are complete only when this returns false.
        /// </summary>
        public bool CheckHaveDuplicate()
        {
            up = down = left = right = 0;
            Vector2 v2 = Vector2.zero;

            for (int i = 0; i < nextWords.Count; i++)
            {
                if (nextWords[i].inited)
                {
                    for (int j = 0; j < letters.Length; j++)
                    {
                        if (ish)
                        {
                            v2 = startPos + Vector2.right * j;

                            if (up < v2.y)
                            {
                                up = (int)v2.y;
                            }
                            if (down > v2.y)
                            {
                                down = (int)v2.y;
                            }
                            if (left > v2.x)
                            {
                                left = (int)v2.x;
                            }
                            if (right < v2.x)
                            {
                                right = (int)v2.x;
                            }
                            if (CheckInOthers(v2, nextWords[i]))
                            {
                                return true;
                            }
                            if (!binded.ContainsKey(j))
                            {
                                if (CheckInOthers(v2 + Vector2.up, nextWords[i]))
                                {
                                    return true;
                                }
                                if (CheckInOthers(v2 - Vector2.up, nextWords[i]))
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            v2 = startPos + Vector2.down * j;

                            if (up < v2.y)
                            {
                                up = (int)v2.y;
                            }
                            if (down > v2.y)
                            {
                                down = (int)v2.y;
                            }
                            if (left > v2.x)
                            {
                                left = (int)v2.x;
                            }
                            if (right < v2.x)
                            {
                                right = (int)v2.x;
                            }
                            if (CheckInOthers(v2, nextWords[i]))
                            {
                                return true;
                            }
                            if (!binded.ContainsKey(j))
                            {
                                if (CheckInOthers(v2 + Vector2.right, nextWords[i]))
                                {
                                    return true;
                                }
                                if (CheckInOthers(v2 - Vector2.right, nextWords[i]))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            //check outCheck
            for (int i = 0; i < nextWords.Count; i++)
            {
                if (nextWords[i].inited)
                {
                    if (ish)
                    {
                        // The cells one before the start and one past the end must be empty, or
                        // this word would run into another word's letters.
                        v2 = startPos - Vector2.right;
                        if (CheckInOthers(v2, nextWords[i]))
                        {
                            return true;
                        }
                        v2 = startPos + Vector2.right * letters.Length;
                        if (CheckInOthers(v2, nextWords[i]))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        v2 = startPos - Vector2.down;
                        if (CheckInOthers(v2, nextWords[i]))
                        {
                            return true;
                        }
                        v2 = startPos + Vector2.down * letters.Length;
                        if (CheckInOthers(v2, nextWords[i]))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when v2 lies on one of target's cells or on the cell just before its first or after
        /// its last letter, since i runs from -1 to Length. Target "CAT" across from (0,0) covers
        /// (-1,0) through (3,0). A target whose binded map already holds this word is never
        /// reported.
        /// </summary>
        public bool CheckInOthers(Vector2 v2, Words target)
        {
            if (!target.binded.ContainsValue(this))
            {
                for (int i = -1; i <= target.letters.Length; i++)
                {
                    if (target.ish)
                    {
                        if ((target.startPos + Vector2.right * i).Equals(v2))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if ((target.startPos + Vector2.down * i).Equals(v2))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool CheckHeadTailOthers(Vector2 v2, Words target)
        {
            if (!target.binded.ContainsValue(this))
            {
                for (int i = 0; i < target.letters.Length; i++)
                {
                    if (target.ish)
                    {
                        if ((target.startPos + Vector2.right * i).Equals(v2))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if ((target.startPos + Vector2.down * i).Equals(v2))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
