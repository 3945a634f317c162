/*
 * Runs the game's layout generator over every picture and difficulty and checks each result
 * against crossword rules, then saves a hand-built level and reads it back. Squares turns a word
 * into the grid points it covers, and Touch tells whether two points coincide or sit edge to edge;
 * the first test applies both to every pair of generated words. Both tests open level 1 with
 * ToMap, Play and Wait before touching the game. They reach private members through the base
 * class's Call and Field helpers and read GamePanel's static word lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The crossword the game lays out (GamePanel.Words, Create) and the kept form of a level.
/// </summary>
public class GameLayoutTests : GameTestBase
{
    /// <summary>
    /// A horizontal word (ish) steps +x per letter and a vertical one steps along Vector2.down, so
    /// y falls: a three-letter vertical word at (2,2) covers (2,2), (2,1) and (2,0).
    /// </summary>
    static List<Vector2> Squares(GamePanel.Words w)
    {
        return Enumerable.Range(0, w.letters.Length).Select(j => w.startPos + (w.ish ? Vector2.right : Vector2.down) * j).ToList();
    }

    static bool Touch(Vector2 a, Vector2 b)
    {
        // Manhattan distance of at most 1 is true for the same point or an edge neighbour and
        // false for diagonals; (0,0) and (1,1) give 2.
        return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y) <= 1;
    }

    [Fact]
    public void LayoutsOfEveryPictureKeepTheCrosswordRules()
    {
        ToMap();
        GamePanel game = Play(1);
        Wait(1);
        // 476 runs cover 119 pictures at four difficulties each: n = 120 gives id 2 and difficulty
        // 2.
        for (int n = 0; n < 476; n++)
        {
            int id = n % 119 + 1;
            int difficulty = n / 119 + 1;
            IEnumerator create = game.LoopCreate(id, difficulty, false);
            int steps = 0;
            // The generator is drained by hand, and the 10000-step cap turns a layout that never
            // finishes into a failed assertion instead of a hang.
            while (create.MoveNext() && ++steps < 10000)
            {
            }
            Assert.True(steps < 10000, "no layout for picture " + id);
            List<GamePanel.Words> words = GamePanel.nextWords;
            string where = "picture " + id + ": " + string.Join(",", words.Select(w => w.letters + "@" + w.ToString()));
            Assert.True(words.All(w => w.inited), where);
            for (int a = 0; a < words.Count; a++)
            {
                for (int b = a + 1; b < words.Count; b++)
                {
                    List<Vector2> sa = Squares(words[a]);
                    List<Vector2> sb = Squares(words[b]);
                    List<Vector2> shared = sa.Intersect(sb).ToList();
                    // Two words may share at most one square, and only where one runs across and
                    // the other down with the same letter there.
                    Assert.True(shared.Count <= 1, where);
                    if (shared.Count == 1)
                    {
                        Assert.True(words[a].ish != words[b].ish, where);
                        Assert.Equal(words[a].letters[sa.IndexOf(shared[0])], words[b].letters[sb.IndexOf(shared[0])]);
                    }
                    // Apart from that crossing, no square of one word may overlap or touch a
                    // square of the other, so parallel words can't lie side by side.
                    Assert.False(sa.Except(shared).Any(p => sb.Except(shared).Any(q => Touch(p, q))), where);
                }
            }
            List<Vector2> all = words.SelectMany(Squares).ToList();
            // The extremes are inclusive, hence the +1: x from 0 to 12 gives width 13.
            int width = (int)(all.Max(p => p.x) - all.Min(p => p.x)) + 1;
            int height = (int)(all.Max(p => p.y) - all.Min(p => p.y)) + 1;
            // The bounding box of all squares must fit within 13 by 9.
            Assert.True(width <= 13 && height <= 9, where);
            // The saved record is split on ';'. Field 1 must hold the layout's width,height, and
            // it has four fields besides one per word.
            string[] kept = PlayerPrefs.GetString("LevelConfig2").Split(';');
            Assert.Equal(width + "," + height, kept[1]);
            Assert.Equal(words.Count, kept.Length - 4);
        }
    }

    /// <summary>
    /// Builds a word from display text and a position string. The read-back test expects a space to
    /// be dropped from letters and its index kept in spaceIndex.
    /// </summary>
    static GamePanel.Words Word(string text, string at)
    {
        var word = new GamePanel.Words();
        word.BuildWord(text, at);
        return word;
    }

    [Fact]
    public void KeptLevelReadsBackAsSaved()
    {
        ToMap();
        GamePanel game = Play(1);
        Wait(1);
        var data = new LevelData { offset = new Vector2(3.5f, -1.5f), width = 8, height = 4 };
        var saved = new List<GamePanel.Words> { Word("ICE CREAM", "0,0,0"), Word("CAKE", "1,0,1") };
        // Saves level 50 through the private SaveLevelConfig with its layout data, words, image id
        // and bonus words.
        Call(game, "SaveLevelConfig", 50, data, saved, "bakery", new[] { "SWEET", "COLD" });
        // Emptying the static list first means any words seen afterwards must come from
        // GetLevelConfig.
        GamePanel.words.Clear();

        // Level 51 was never saved, so reading it reports false.
        Assert.False((bool)Call(game, "GetLevelConfig", 51));
        Assert.True((bool)Call(game, "GetLevelConfig", 50));
        // ICE CREAM keeps the letters ICECREAM with spaceIndex 3; CAKE has no space and gets 0.
        Assert.Equal(new[] { "ICECREAM:3:0,0,0", "CAKE:0:1,0,1" }, GamePanel.words.Select(w => w.letters + ":" + w.spaceIndex + ":" + w.ToString()));
        Assert.All(GamePanel.words, w => Assert.True(w.inited));
        Assert.Equal("bakery", Field<string>(game, "imageID"));
        Assert.Equal(new[] { "SWEET", "COLD" }, Field<string[]>(game, "extraWords"));
        var current = Field<LevelData>(game, "currentData");
        Assert.Equal(new Vector2(3.5f, -1.5f), current.offset);
        Assert.Equal((8, 4), (current.width, current.height));
        Assert.Equal(new[] { "ICECREAM", "CAKE" }, MainAnswers(game));
        // ICECREAM's second cell is CAKE's first, the C at 1,0, so the read-back layout gives
        // crossing words one shared cell object.
        Assert.Same(Cells(game, "ICECREAM")[1], Cells(game, "CAKE")[0]);
    }
}
