using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new game from the start, with empty PlayerPrefs and a fixed seed.</summary>
public static class Game
{
    public static Program start(params string[] commands)
    {
        PlayerPrefs.DeleteAll();
        Random.InitState(7);
        Program game = new Program();
        foreach (string command in commands)
        {
            game.run(command);
        }
        return game;
    }
}
