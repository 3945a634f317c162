/*
 * Tests for file and formatting helpers. They cover recursive directory copy with and without
 * overwrite, and XML serialisation of table rows. They also cover the K/M/B number display and the
 * sign-in state `Player.SaveConfig` writes to CSData.dat under `dataPath`.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class LibraryUtilityTests : LibraryEngineTests
{
    [Fact]
    public void DirectoryCopyKeepsFilesAlreadyThereUnlessOverwriting()
    {
        string source = Path.Combine(dataPath, "source");
        string dest = Path.Combine(dataPath, "dest");
        Directory.CreateDirectory(Path.Combine(source, "sub", "deeper"));
        File.WriteAllText(Path.Combine(source, "a.txt"), "new a");
        File.WriteAllText(Path.Combine(source, "b.txt"), "b");
        File.WriteAllText(Path.Combine(source, "sub", "deeper", "c.txt"), "c");
        Directory.CreateDirectory(dest);
        File.WriteAllText(Path.Combine(dest, "a.txt"), "old a");

        // Copying twice, by extension and by `DirectoryEX.Copy`, without overwrite must keep the
        // older a.txt but still create nested folders.
        new DirectoryInfo(source).CopyTo(dest);
        DirectoryEX.Copy(source, dest);

        Assert.Equal("old a", File.ReadAllText(Path.Combine(dest, "a.txt")));
        Assert.Equal("b", File.ReadAllText(Path.Combine(dest, "b.txt")));
        Assert.Equal("c", File.ReadAllText(Path.Combine(dest, "sub", "deeper", "c.txt")));
        // Only the two test folders may exist afterwards, so neither copy wrote anywhere else.
        Assert.Equal(new[] { dest, source }, Directory.GetFileSystemEntries(dataPath).OrderBy(p => p));

        File.WriteAllText(Path.Combine(source, "sub", "deeper", "c.txt"), "new c");
        DirectoryEX.Copy(source, dest, true);
        Assert.Equal("new a", File.ReadAllText(Path.Combine(dest, "a.txt")));
        Assert.Equal("new c", File.ReadAllText(Path.Combine(dest, "sub", "deeper", "c.txt")));
    }

    [Fact]
    public void PluginXmlUtilWritesTableXmlThatReadsBack()
    {
        var rows = new MyList<ImageInfo> { new ImageInfo { ID = 4, Name = "desert", Words = "SUN:3;DUNE:4", ExtraWords = "HEAT;OASIS" } };
        rows[0].InitWords();

        string xml = PluginXmlUtil.Serializer(typeof(MyList<ImageInfo>), rows);
        Assert.Contains("<Object", xml);
        Assert.Contains("<Property ID=\"4\" Name=\"desert\" Words=\"SUN:3;DUNE:4\" ExtraWords=\"HEAT;OASIS\"", xml);
        // The field `extraWords` filled by `InitWords` must not be written; only the
        // attribute-backed properties are.
        Assert.DoesNotContain("extraWords", xml);

        var back = (MyList<ImageInfo>)PluginXmlUtil.Deserialize(typeof(MyList<ImageInfo>), xml);
        Assert.Equal("SUN:3;DUNE:4", Assert.Single(back).Words);
        using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
        {
            var fromStream = (MyList<ImageInfo>)PluginXmlUtil.Deserialize(typeof(MyList<ImageInfo>), stream);
            Assert.Equal("desert", Assert.Single(fromStream).Name);
            // Reading from a stream must leave the caller's stream open.
            Assert.True(stream.CanRead);
        }
    }

    [Theory]
    [InlineData("999", "999")]
    [InlineData("1000", "1.00K")]
    [InlineData("999500", "999.50K")]
    [InlineData("1000000", "1.00M")]
    [InlineData("999500000", "999.50M")]
    [InlineData("1000000000", "1.00B")]
    [InlineData("", "")]
    public void NumTextShowsThousandsMillionsAndBillions(string value, string shown)
    {
        var text = new GameObject("Coins").AddComponent<NumText>();
        // A value is set first so the empty case proves the text is replaced, not left as it was.
        text.text = "5";
        text.text = value;
        Assert.Equal(shown, text.text);
    }

    [Fact]
    public void PlayerSaveConfigWritesTheSignInState()
    {
        PlayerPrefs.SetInt("SignDay", 3);
        PlayerPrefs.SetString("lastSignTime", "638000000000000000");
        Player.Init();
        string firstTime = PlayerPrefs.GetString("GameFirstTime");
        Player.main.SaveConfig();
        // Prefs are cleared before reading, so the values asserted must come from the saved file.
        PlayerPrefs.DeleteAll();

        var saved = (CSData)PluginXmlUtil.Deserialize(typeof(CSData), File.ReadAllText(Path.Combine(dataPath, "CSData.dat")));
        Assert.Equal(3, saved.SignDay);
        Assert.Equal("638000000000000000", saved.lastSignTime);
        Assert.NotEmpty(firstTime);
        Assert.Equal(firstTime, saved.GameFirstTime);
    }
}
