using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new game from the start, with empty PlayerPrefs and a fixed seed.</summary>
public static class Game
{
    public static Program start(params string[] commands)
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Program game = new Program();
        foreach (string command in commands)
        {
            game.run(command);
        }
        return game;
    }

    /// <summary>Runs the game a frame at a time until done, for at most that many seconds.</summary>
    public static bool waitFor(Program game, Func<bool> done, float seconds = 40)
    {
        for (int i = 0; i < seconds * 50 && !done(); i++)
        {
            game.run("wait 0.02");
        }
        return done();
    }

    /// <summary>Back to the menu through the pause menu.</summary>
    public static void toMenu(Program game)
    {
        game.run("click Panel");
        game.run("click Pause");
        game.run("click ToMenu");
    }
}
