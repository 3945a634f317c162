/*
 * Tests for the game's data tables, which are built from XML or ini text and then indexed by
 * `Init` before lookups. They cover the image word table and its answers per difficulty level.
 * They also cover `TemplateDict` lookups, queries, duplicate keys and rebuilds, level-layout rows,
 * and round trips of `LevelData` save strings. Each table is built with `Build`, `BuildString` or
 * `BuildIni`, then `Init`. `LevelBuild` rows also need `InitTemplates`, and `InitPos` fills their
 * positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LibraryTablesTests : LibraryEngineTests
{
    /// <summary>
    /// Three rows for the `ExtraInfoData` test; row 1 lists three words, which the test expects to
    /// cut to two.
    /// </summary>
    const string ExtraXml = "<Object>"
        + "<Property ID=\"1\" Words=\"SUN;MOON;STARLIGHT\"/>"
        + "<Property ID=\"2\" Words=\"RAIN;SNOW\"/>"
        + "<Property ID=\"3\" Words=\"WIND;HAIL\"/>"
        + "</Object>";

    [Fact]
    public void TemplateManagerLoadsTheImageTableThatAnswersEveryDifficulty()
    {
        // The `Init` callback is expected to fire only after one `EngineLoop.Step`, so the step
        // must come before checking the flag.
        bool loaded = false;
        TemplateManager.Init(() => loaded = true);
        EngineLoop.Step();
        Assert.True(loaded);

        ImageInfoData table = TemplateManager.GetTemplateData<ImageInfoData>();
        // The shipped table must hold every ID from 1 through 119 with no gaps.
        Assert.All(Enumerable.Range(1, 119), id => Assert.True(table.HasTemplate(id), "no image " + id));
        foreach (ImageInfo image in table.GetAll())
        {
            for (int level = 1; level <= 4; level++)
            {
                List<string> answers = image.GetAnswerByLevel(level);
                // Expected distinct answer counts per level are 5, 8, 6 and 7; for example, level
                // 3 reads index 2 and expects 6.
                Assert.Equal(new[] { 5, 8, 6, 7 }[level - 1], answers.Distinct().Count());
                // Levels 1 and 2 may only use the low-difficulty words; levels 3 and 4 may use any
                // word in the image.
                Assert.Subset(new HashSet<string>(level <= 2 ? image.lowDiffWords : image.totleWords), new HashSet<string>(answers));
            }
            Assert.True(image.extraWords.Distinct().Count() >= 2, image.Name + " needs two extra words");
            string[] extra = image.GetRandom2Word();
            Assert.NotEqual(extra[0], extra[1]);
        }
    }

    [Fact]
    public void ImageInfoAnswersDrawFromTheWordsOfTheirDifficulty()
    {
        var low = new[] { "CAT", "DOG", "BEE", "OWL", "ELK", "EMU", "YAK", "ANT" };
        var image = new ImageInfo
        {
            Words = "CAT:3;DOG:3;BEE:4;OWL:4;ELK:4;EMU:5;YAK:5;ANT:5;TIGER:6;ZEBRA:7",
            ExtraWords = "SUN;SKY"
        };
        // Calling `InitWords` twice must still leave 10 words, so repeating it must not append
        // duplicates.
        image.InitWords();
        image.InitWords();
        Assert.Equal(10, image.totleWords.Count);
        Assert.Equal(low, image.lowDiffWords);

        bool level3HasHardWord = false;
        // Answers are random, so forty runs give the range checks and the ZEBRA check enough
        // draws.
        for (int run = 0; run < 40; run++)
        {
            Assert.Subset(new HashSet<string>(low), new HashSet<string>(image.GetAnswerByLevel(1)));
            // Level 2 wants 8 distinct words and there are exactly 8 low words, so it must return
            // the whole low list in some order.
            Assert.Equal(low.OrderBy(w => w), image.GetAnswerByLevel(2).OrderBy(w => w));
            List<string> level3 = image.GetAnswerByLevel(3);
            Assert.Equal(6, level3.Distinct().Count());
            level3HasHardWord |= level3.Contains("ZEBRA");
            List<string> level4 = image.GetAnswerByLevel(4);
            Assert.Equal(7, level4.Distinct().Count());
            // Seven answers drawn from ten words must include a difficulty 6 or 7 word on every
            // run.
            Assert.True(level4.Contains("TIGER") || level4.Contains("ZEBRA"), "level 4 is seeded from difficulty 6-7");
        }
        Assert.True(level3HasHardWord, "level 3 draws from all the words");
    }

    [Fact]
    public void TemplateDictBuildsIndexesAndQueriesRows()
    {
        var table = new ExtraInfoData();
        table.BuildString(ExtraXml);
        table.Init();

        Assert.Equal(new[] { "SUN", "MOON" }, table.GetTemplate(1).totleWords);
        Assert.True(table.HasTemplate(3));
        Assert.Equal(2, table.Query(row => row.Words.Contains("SNOW")).ID);
        Assert.Equal(new[] { 2, 3 }, table.QueryAll(row => row.ID > 1).Select(row => row.ID).OrderBy(id => id));
        var visited = new List<int>();
        table.Visit(row => visited.Add(row.ID));
        Assert.Equal(new[] { 1, 2, 3 }, visited.OrderBy(id => id));
        // Row 2 has only two words, so the random pair must be exactly RAIN and SNOW.
        Assert.Equal(new[] { "RAIN", "SNOW" }, table.GetTemplate(2).GetRandom2Word().OrderBy(w => w));

        // `Build` swaps the raw rows at once, but lookups keep answering from the old index until
        // `Init` runs again.
        table.Build(new TextAsset("<Object><Property ID=\"9\" Words=\"FOG;DEW\"/></Object>"));
        Assert.Single(((TemplateData)table).GetAll());
        Assert.True(table.HasTemplate(1));
        Assert.False(table.HasTemplate(9));
        table.Init();
        Assert.False(table.HasTemplate(1));
        Assert.Equal(new[] { "FOG", "DEW" }, table.GetTemplate(9).totleWords);
    }

    /// <summary>
    /// A line splits at its first '=' and "[n]" becomes a newline. When some line has '=', lines
    /// with no key or no value are dropped. When no line has '=', each line is its own key and
    /// value. Only "\r\n" ends a line, so a bare "\n" stays inside the value.
    /// </summary>
    [Theory]
    [InlineData("title=Hello[n]World\r\nurl=a=b\r\nplain\r\n=novalue\r\nnokey=\r\nx=1\ny=2", "title:Hello\nWorld|url:a=b|x:1\ny=2")]
    [InlineData("one\r\ntwo\r\n\r\nthree\nfour", "one:one|two:two|three\nfour:three\nfour")]
    public void BuildIniReadsKeysAndValuesPerLine(string text, string rows)
    {
        var table = new TemplateDict<string, TxtTemplate>();
        table.BuildIni(text);
        // Rows are counted straight after building and before `Init`.
        Assert.Equal(rows.Split('|').Length, table.GetData().Count());
        table.Init();

        Assert.Equal(rows, string.Join("|", table.GetAll().Select(row => row.Key + ":" + row.Value)));
        // A key lookup must return the same row object that `GetAll` lists.
        Assert.All(table.GetAll(), row => Assert.Same(row, table.GetTemplate(row.Key)));
    }

    [Fact]
    public void DuplicateKeysKeepTheFirstRow()
    {
        var table = new TemplateDict<string, TxtTemplate>();
        table.BuildIni("a=1\r\nb=2\r\na=3");
        table.Init();

        // All three parsed rows stay in `GetAll`, but the index keeps only the first "a". Key
        // lookups, `QueryAll` and `Visit` therefore see two rows.
        Assert.Equal(3, table.GetAll().Length);
        Assert.Equal("1", table.GetTemplate("a").Value);
        Assert.Equal(new[] { "1", "2" }, table.QueryAll(row => true).Select(row => row.Value).OrderBy(v => v));
        var visited = new List<string>();
        table.Visit(row => visited.Add(row.Value));
        Assert.Equal(new[] { "1", "2" }, visited.OrderBy(v => v));
    }

    [Fact]
    public void MissingKeysMiss()
    {
        var empty = new TemplateDict<string, TxtTemplate>();
        empty.Init();
        // A table that was never built still initialises and then returns null or empty for every
        // lookup.
        Assert.True(empty.isEmpty());
        Assert.Null(empty.GetTemplate("a"));
        Assert.Empty(empty.GetData());

        var table = new TemplateDict<string, TxtTemplate>();
        table.BuildIni("a=1");
        table.Init();
        Assert.Null(table.GetTemplate("b"));
        Assert.Null(table.GetTemplate(""));
        Assert.False(table.HasTemplate("b"));
        Assert.Null(table.Query(row => row.Value == "2"));
        Assert.Empty(table.QueryAll(row => row.Value == "2"));
    }

    [Fact]
    public void LevelBuildRowsReadLettersAnswersAndPositions()
    {
        var table = new LevelBuildData();
        table.BuildString("<Object>"
            + "<level id=\"7\" letters=\"C;A;T;S\" answers=\"CAT;CATS\" offset=\"0.5,-1\" size=\"4,2\" pos=\"0,0,0;3,1,1\" bonuswords=\"ACT;SAT\"/>"
            + "<level id=\"8\" letters=\"D;O;G\" answers=\"DOG\" offset=\"0,0\" size=\"3,1\" pos=\"2,1,0\" bonuswords=\"\"/>"
            + "</Object>");
        table.Init();
        // `InitTemplates` turns the semicolon and comma strings into lists and vectors; `Init`
        // alone only indexes the rows.
        table.InitTemplates();

        LevelBuild row = table.GetTemplate("7");
        Assert.Equal(new[] { "C", "A", "T", "S" }, row.lettersList);
        Assert.Equal(new[] { "CAT", "CATS" }, row.answersList);
        Assert.Equal(new[] { "ACT", "SAT" }, row.bonuswordsList);
        Assert.Equal(new Vector2(0.5f, -1), row.offsetv2);
        Assert.Equal(new Vector2(4, 2), row.sizev2);
        // An empty bonuswords attribute gives a null list, not an empty one.
        Assert.Null(table.GetTemplate("8").bonuswordsList);

        // Positions are parsed lazily, so `posList` stays null until `InitPos` is called.
        Assert.Null(row.posList);
        row.InitPos();
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(3, 1) }, row.posList.Select(p => p.startPos));
        // Each pos entry is x,y,flag; a flag of 0 means `ish` true and 1 means false.
        Assert.Equal(new[] { true, false }, row.posList.Select(p => p.ish));
    }

    [Fact]
    public void LevelDataSaveStringsReadBackAsTheyWereWritten()
    {
        // The trailing ';' in the answers must not yield an empty answer.
        var data = new LevelData("3", "C;A;T;S", "CAT;ACT;");
        Assert.Equal(new[] { "CAT", "ACT" }, data.answers);
        // Feeding the built strings back into the constructor must give the same letters and
        // answers.
        var again = new LevelData(data.level, data.BuildLettersInfo(), data.BuildAnswersInfo());
        Assert.Equal("C;A;T;S", data.BuildLettersInfo());
        Assert.Equal(data.letters, again.letters);
        Assert.Equal(data.answers, again.answers);

        Assert.Equal("", data.BuildBonuswordsInfo());
        data.bonuswords = new List<string> { "SAT", "TAS" };
        Assert.Equal("SAT;TAS", data.BuildBonuswordsInfo());
        data.wordPos = new List<WordPos> { new WordPos(new Vector2(1, 2), true), new WordPos(new Vector2(3, 0), false) };
        // This is the reverse of pos parsing: (1,2,true) becomes "1,2,0" and (3,0,false) becomes
        // "3,0,1".
        Assert.Equal("1,2,0;3,0,1", data.BuildPosInfo());
        data.offset = new Vector2(0.5f, -1);
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // German formatting writes 0.5 as "0,5", so this checks the offset is written
        // culture-independently; the finally block restores the culture for later tests.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Assert.Equal("0.5,-1", data.BuildOffsetInfo());
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
        data.width = 5;
        data.height = 7;
        Assert.Equal("5,7", data.BuildSize());
    }

    [Fact]
    public void LevelDataFromAnSFileEndsWordsAtDigits()
    {
        // In the four-argument form, letters are single characters and each word ends at a digit.
        // Spaces around bonus words are dropped.
        var data = new LevelData("1", "CATS", "CAT1CATS2ACT", " SAT 3 TAS4");
        Assert.Equal(new[] { 'C', 'A', 'T', 'S' }, data.letters);
        Assert.Equal(new[] { "CAT", "CATS" }, data.answers);
        Assert.Equal(new[] { "SAT", "TAS" }, data.bonuswords);
        // An empty bonus string gives null bonus words.
        Assert.Null(new LevelData("1", "CATS", "CAT1", "").bonuswords);
    }
}
