using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class GameExploreTests : GameTestBase
{
    readonly ITestOutputHelper output;
    public GameExploreTests(ITestOutputHelper output) { this.output = output; }

    [Fact]
    public void Explore()
    {
        output.WriteLine("panels: " + string.Join(",", UIManager.panels.Select(p => p.panelName + ":" + p.isShowing)));
        ToMap();
        output.WriteLine("panels: " + string.Join(",", UIManager.panels.Select(p => p.panelName + ":" + p.isShowing)));
        output.WriteLine("coin " + Player.main.Coin + " star " + Player.main.Star);
        var game = Play(1);
        output.WriteLine("panels: " + string.Join(",", UIManager.panels.Select(p => p.panelName + ":" + p.isShowing)));
        output.WriteLine("main: " + string.Join(",", MainAnswers(game)) + " sel " + game.lastSelectedstring);
        output.WriteLine("pool: " + string.Join(",", Pool(game).Select(l => l.answer)));
        output.WriteLine(PlayerPrefs.GetString("LevelConfig1"));
        output.WriteLine(PlayerPrefs.GetString("LevelConfig2"));
        SolveAll(game);
        output.WriteLine("main: " + string.Join(",", MainAnswers(game)) + " coin " + Player.main.Coin + " star " + Player.main.Star + " max " + Player.main.MaxLevel);
        output.WriteLine("panels: " + string.Join(",", UIManager.panels.Select(p => p.panelName + ":" + p.isShowing)));
    }
}
