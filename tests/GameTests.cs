/*
 * Plays the example bar through Bar.Do and checks the printed screen, the saved PlayerPrefs and
 * the console log. Launch deletes the prefs file and, for a returning player, saves the first-play
 * flag and a name before starting. Relaunch destroys every object and tween and builds scene 0
 * again, so each test starts from a new scene while keeping whatever the prefs file holds.
 * Commands advance the game in 0.02 s frames, so waits are chosen to outlast the typing, the
 * 5-second phase one and the fades.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test plays the example's bar with the player's commands and reads the screen.
// One class, so that the tests, which share the game's statics, run one at a time.
public class GameTests
{
    // A start of the program, a first play or a later one of Ann's.
    private static void Launch(bool firstPlay)
    {
        File.Delete("PlayerPrefs.txt");
        if (!firstPlay) PlayerPrefs.SetInt("FirstPlay", 1);
        if (!firstPlay) PlayerPrefs.SetString("PlayerName", "Ann");
        Relaunch();
    }

    // A start of the program with the PlayerPrefs that the last one left.
    private static void Relaunch()
    {
        Engine.Reset();
        // Engine.Reset leaves static fields alone, so the load screen singleton from the last
        // start is cleared by hand before the new scene is built.
        LoadScreen.Singleton = null;
        Bar.Start();
    }

    /// <summary>
    /// Every command runs, but only the screen after the last one is returned.
    /// </summary>
    private static string Do(params string[] commands) => commands.Aggregate("", (_, command) => Bar.Do(command));

    // Each line: a click that finishes its typing, one that moves on.
    private static string Talk(int lines) => Do(Enumerable.Repeat("click", 2 * lines).ToArray());

    private static string Log(string command)
    {
        var console = Console.Out;
        var log = new StringWriter();
        // Debug.Log writes to the console in the stub, so swapping Console.Out captures what the
        // command logs.
        Console.SetOut(log);
        Bar.Do(command);
        Console.SetOut(console);
        return log.ToString();
    }

    [Fact]
    public void TheFirstPlayAsksTheNameAndALaterStartGreetsItBack()
    {
        Launch(firstPlay: true);
        Assert.Contains("girl: Hi, I'm Mia. And you are?", Do("click"));
        Relaunch();
        // No name was ever entered, so the saved name is the empty string and the greeting reads
        // "Welcome back, !".
        Assert.Contains("girl: Welcome back, !", Do("click"));
    }

    [Fact]
    public void AClickFinishesATypingLineAndTheNextMovesOn()
    {
        Launch(firstPlay: true);
        // 0.1 s is 5 frames, too few to type the whole first line.
        var typing = Do("wait 0.1");
        Assert.Contains("girl: Hi, I", typing);
        Assert.DoesNotContain("And you are?", typing);
        Assert.Contains("girl: Hi, I'm Mia. And you are?", Do("click"));
        Assert.Contains("name field: _", Do("click"));
    }

    [Fact]
    public void TheNameFieldIgnoresClicksAndSavesTheNameForTheNextLines()
    {
        Launch(firstPlay: true);
        var screen = Talk(2);
        Assert.Contains("name field: _", screen);
        Assert.DoesNotContain("Nice", screen);
        screen = Do("name Ann", "wait 1");
        Assert.Contains("girl: Nice to meet you, Ann.", screen);
        Assert.DoesNotContain("name field", screen);
        // The entered name is saved at once, not only when the game ends.
        Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
    }

    [Fact]
    public void AGameIsSixRunsOfUnusedConfigsWithEndingLinesOnTheFirstAndLastThenANewGame()
    {
        Launch(firstPlay: false);
        var starts = new List<string>();
        // Each pass plays one run: it records the greeting, then passes the 5-second phase one and
        // confirms phase two without an item before checking for ending lines.
        for (int run = 1; run <= 6; run++)
        {
            starts.Add(Do("wait 0.5"));
            Do("click", "wait 5.1", "wait 0.5", "click", "wait 0.5", "click", "confirm", "wait 0.5");
            bool endingLines = Do("click", "wait 0.5").Contains("girl: See you, Ann.");
            // Only the first and the sixth runs are expected to end with the farewell line.
            Assert.Equal(run == 1 || run == 6, endingLines);
            if (endingLines) Do("click");
        }
        Assert.Contains("girl: Welcome back, Ann!", starts[0]);
        // Runs 2 to 6 are expected to open with five different greetings, as many as the configs
        // in Dialogs.
        Assert.Equal(5, starts.Skip(1).Distinct().Count());
        // After the sixth run, PhaseManager reloads scene 0, so the returning greeting comes back.
        Assert.Contains("girl: Welcome back, Ann!", Do("wait 1"));
    }

    [Fact]
    public void APlacedItemSitsOnTheBlankAndTheSliderEndHandsItOver()
    {
        Launch(firstPlay: false);
        // This item click falls in phase one, when Item ignores clicks, so the panel later opens
        // with an empty blank.
        Do("click", "click", "item lemon", "wait 5.1");
        Assert.Contains("sentence: Bring me [     ] for that. (10.0 s left)", Talk(2));
        Assert.Contains(", lemon at x 126", Do("item lemon"));
        // A second item replaces the first on the blank.
        Assert.Contains(", coin at x 126", Do("item coin"));
        // Run 1 uses config 1, where coin is silver, so the expired slider hands it over as "Good
        // choice.".
        Assert.Contains("girl: Good choice.", Do("wait 10", "wait 0.5"));
    }

    [Theory]
    [InlineData("lemon", "girl: Perfect!")]
    [InlineData("rose", "girl: Ugh, take it away!")]
    [InlineData("coin", "girl: Good choice.")]
    [InlineData("whiskey", "girl: Not really.")]
    [InlineData("bread", "girl: Thanks.")]
    [InlineData(null, @"girl: (Nothing\?|Empty hands, then\.)")]
    public void TheConfigGradesTheGivenItem(string item, string response)
    {
        Launch(firstPlay: false);
        // These commands reach phase two of run 1, so the grades are config 1's: lemon golden,
        // rose rotten, coin silver, bread bronze, whiskey wood.
        Do("click", "click", "wait 5.1", "click", "click", "click", "click");
        if (item != null) Do("item " + item);
        // With no item, either nothing-response may be picked, so the pattern accepts both with
        // escaped punctuation.
        Assert.Matches(response, Do("confirm", "wait 0.5"));
    }

    [Fact]
    public void TheCameraPansInThePlayersTurnsOnlyWithinItsBounds()
    {
        Launch(firstPlay: false);
        Talk(1);
        // Three seconds at speed 100 could move 300 units, but the camera is expected to stop at
        // the bound of 200 set in Build.
        Assert.Contains("camera x: 200", Do("hover left", "wait 3"));
        // By now the 5-second phase one is over, and the camera is expected back at 0.
        Assert.Contains("camera x: 0", Do("wait 2.5"));
        Do("click", "click", "click");
        Assert.Contains("camera x: -102", Do("hover right", "wait 1"));
    }

    [Fact]
    public void TheOneLoadScreenFadesInLoadsTheBarAgainAndFadesOut()
    {
        Launch(firstPlay: false);
        Talk(1);
        var loadScreen = LoadScreen.Singleton;
        loadScreen.LoadSceneWithLoading(0);
        // With the stub's linear tweens, the fade is a third of the way in after 0.1 s and full by
        // 0.4 s.
        Assert.Contains("load screen: 0.33", Do("wait 0.1"));
        Assert.Contains("load screen: 1", Do("wait 0.3"));
        var screen = Do("wait 1");
        Assert.Contains("girl: Welcome back, Ann!", screen);
        Assert.DoesNotContain("load screen", screen);
        // The same load screen object survives the reload.
        Assert.Same(loadScreen, LoadScreen.Singleton);
    }

    [Fact]
    public void TheValidatorLogsAllGoodOrTheFirstProblem()
    {
        Launch(firstPlay: false);
        // One "All good" line is expected per config, seven in all.
        Assert.Equal(string.Concat(Enumerable.Repeat("All good\n", 7)), Log("check"));
        var config = Bar.Validator.FirstDialog[0];
        // In config 0, whiskey is already golden, so listing it as wood makes a duplicate.
        Bar.Fill(config, "_woodItems", new List<Item> { Bar.Items[0] });
        Assert.Equal("Error: config 0 (DialogueConfig) contains Duplicates: whiskey\n", Log("check"));
        Bar.Fill(config, "_woodItems", new List<Item> { Bar.Items[4], new Item { name = "ice" } });
        Assert.Equal("Error: config 0 has unused item : ice\n", Log("check"));
        // An empty wood list leaves bread, config 0's wood item, out of every grade.
        Bar.Fill(config, "_woodItems", new List<Item>());
        Assert.Equal("Error: config 0 not have item: bread\n", Log("check"));
    }
}
