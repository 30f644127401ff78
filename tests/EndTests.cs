/*
 * Drives whole games through Program.run text commands to check how a game ends, and reads or
 * seeds PlayerPrefs directly. The play helper opens a map, starts the first wave, forces the end
 * and returns the screen text once EndGame.IsMenu is set. Records live under the keys Wave{i} and
 * Name{i}, map unlocks under the map's number, and statistics under S{n} floats. Each test begins
 * with Game.start, which clears PlayerPrefs and seeds Random with 7, so saved indexes and waves
 * repeat from run to run.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Defeat and the record, victory and the next map, the records table and statistics.</summary>
public class EndTests
{

    /// <summary>Starts the map's first wave and lets it end the game.</summary>
    private static string play(Program game, string map, bool lose)
    {
        // The map is picked by its button name, such as "Free" or "Map1". The short waits let the
        // field load before Wave is clicked and let the first enemies appear.
        game.run("click " + map);
        game.run("wait 0.1");
        game.run("click Wave");
        game.run("wait 0.1");
        // Defeat is forced by leaving the base 5 HP. Victory is forced by jumping the spawner's
        // counter to StartGame.waveCount, so no wave has to be played through.
        if (lose) BaseController.HP = 5;
        else UnityEngine.Object.FindObjectOfType<SpawnController>().waveCounter = StartGame.waveCount;
        // waitFor runs at most 40 s of game time in 0.02 s frames, which is 2000 frames. It fails
        // here if the end menu never opens.
        Assert.True(Game.waitFor(game, () => EndGame.IsMenu));
        return game.run("show");
    }

    [Fact]
    public void defeatSavesTheRecordInFreePlayAndRestartsOrExits()
    {
        Program game = Game.start();
        string screen = play(game, "Free", true);
        // In free play the end menu offers Restart, Exit and Save with an empty Name field, and it
        // hides the wave button and the speed readout.
        Assert.Contains("[Restart]\n[Exit]\n[Save]\nName: \"\"\n", screen);
        Assert.DoesNotContain("[Wave]", screen);
        Assert.DoesNotContain("Speed =", screen);
        // Saving a typed name writes record 0 with 1 wave and returns to the map menu.
        game.run("type Name Ann");
        game.run("click Save");
        Assert.Contains("[Map1]", game.run("show"));
        Assert.Equal(new object[] { 1, "Ann" }, new object[] { PlayerPrefs.GetInt("Wave0"), PlayerPrefs.GetString("Name0") });

        // A second save goes to the next free index, 1. With no name typed, the stored name starts
        // with a default prefix.
        play(game, "Free", true);
        game.run("click Save");
        Assert.StartsWith("builder №", PlayerPrefs.GetString("Name1"));

        play(game, "Free", true);
        game.run("click Restart");
        game.run("wait 0.1");
        Assert.False(EndGame.IsMenu);
        Assert.Contains("[Wave]", game.run("show"));
        Assert.False(UnityEngine.Object.FindObjectOfType<FieldCreator>().isCompany);

        // After a campaign defeat there is no Save button. Exit writes nothing, so no third record
        // (Wave2) appears.
        Game.toMenu(game);
        screen = play(game, "Map1", true);
        Assert.DoesNotContain("[Save]", screen);
        game.run("click Exit");
        Assert.Contains("[Map1]", game.run("show"));
        Assert.False(PlayerPrefs.HasKey("Wave2"));
    }

    [Fact]
    public void victoryUnlocksTheNextMapWithNextContinueRestartAndExit()
    {
        Program game = Game.start();
        string screen = play(game, "Map1", false);
        Assert.Contains("[Next]\n[Continue]\n[Restart]\n[Exit]\n", screen);
        Assert.DoesNotContain("[Wave]", screen);
        // Winning Map1 sets the key "2" to 1, which marks map 2 as unlocked.
        Assert.Equal(1, PlayerPrefs.GetInt("2"));
        // Continue closes the end menu and returns to the field at speed position 2 of 4. The Wave
        // button stays hidden.
        game.run("click Continue");
        screen = game.run("show");
        Assert.DoesNotContain("[Next]", screen);
        Assert.DoesNotContain("[Wave]", screen);
        Assert.Contains("Speed = 2/4\n[Panel]", screen);
        Assert.False(EndGame.IsMenu);

        Game.toMenu(game);
        play(game, "Map1", false);
        game.run("click Restart");
        game.run("wait 0.1");
        Assert.Equal(new object[] { "1", 13 }, new object[] { StartGame.map, (int)UnityEngine.Object.FindObjectOfType<FieldCreator>().W });

        Game.toMenu(game);
        play(game, "Map1", false);
        game.run("click Next");
        game.run("wait 0.1");
        Assert.Equal(new object[] { "2", 12 }, new object[] { StartGame.map, (int)UnityEngine.Object.FindObjectOfType<FieldCreator>().W });

        Game.toMenu(game);
        // Map6 gets no Next button after a victory.
        Assert.DoesNotContain("[Next]", play(game, "Map6", false));
        game.run("click Exit");
        Assert.Contains("[Map1]", game.run("show"));
    }

    [Fact]
    public void recordsTableListsMostWavesFirstAndSnapsBackInsideItsBounds()
    {
        Program game = Game.start();
        string[] names = { "a", "b", "c" };
        // Records are saved in the order a, b, c with 3, 10 and 7 waves. The table sorts them by
        // waves, highest first: b, then c, then a.
        int[] waves = { 3, 10, 7 };
        for (int i = 0; i < 3; i++)
        {
            PlayerPrefs.SetString("Name" + i, names[i]);
            PlayerPrefs.SetInt("Wave" + i, waves[i]);
        }
        game.run("click Records");
        string table = game.run("show");
        Assert.Contains("Place: 1\nName: b\nWaves: 10\nPlace: 2\nName: c\nWaves: 7\nPlace: 3\nName: a\nWaves: 3\n", table);
        Transform content = GameObject.Find("Content").transform;
        // Each table row adds 57 to the content height, so three rows give 171.
        Assert.Equal(57 * 3, ((RectTransform)content).sizeDelta.y);

        // The content starts at y = -201. A scroll of 100 leaves it at -101 after a frame. Read at
        // once, a further 900 gives 799. Another 1000 would give 1799, but after a frame it
        // settles at 1651. Scrolling -2000 settles back at -201.
        game.run("scroll Content 100");
        game.run("wait 0.02");
        Assert.Equal(new Vector2(146, -201 + 100), (Vector2)content.localPosition);
        game.run("scroll Content 900");
        Assert.Equal(new Vector2(146, -201 + 1000), (Vector2)content.localPosition);
        game.run("scroll Content 1000");
        game.run("wait 0.02");
        Assert.Equal(new Vector2(146, 1651), (Vector2)content.localPosition);
        game.run("scroll Content -2000");
        game.run("wait 0.02");
        Assert.Equal(new Vector2(146, -201), (Vector2)content.localPosition);

        game.run("click Close");
        Assert.DoesNotContain("Place: 1", game.run("show"));
        // Reopening the table rebuilds it with three rows, not six, so the rows from the first
        // opening are not kept.
        game.run("click Records");
        game.run("wait 0.02");
        Assert.Equal(3, content.childCount);
    }

    [Fact]
    public void statisticsListEveryCounterWithTimeAsAClock()
    {
        Program game = Game.start();
        // S3 is seeded with 3720 seconds (1 h 2 min). After a game, row 3 shows the played time as
        // hh:mm:ss and still starts with 01:02.
        PlayerPrefs.SetFloat("S3", 3600 + 2 * 60);
        play(game, "Free", true);
        // The rows are child 0 of the Defeated screen's fourth child. Each row's second child
        // holds its value text.
        Transform rows = GameObject.Find("Defeated").transform.GetChild(3).GetChild(0);
        string value(int i) => rows.GetChild(i).GetChild(1).GetComponent<Text>().text;
        // Casting to int drops the fractional seconds, so the expected text matches the clock,
        // which shows whole seconds.
        TimeSpan played = TimeSpan.FromSeconds((int)PlayerPrefs.GetFloat("S3"));
        Assert.Equal(played.ToString(@"hh\:mm\:ss"), value(3));
        Assert.StartsWith("01:02:", value(3));
        Assert.Equal(new[] { "1", "1", "1" }, new[] { value(0), value(1), value(2) });
        Assert.False(PlayerPrefs.HasKey("S8"));
        // S8 is never written during the game, so its row shows an empty value.
        Assert.Equal("", value(8));
    }
}
