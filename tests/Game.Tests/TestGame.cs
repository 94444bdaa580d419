using System;
using System.Collections;
using System.IO;
using RallaLia.DiceBreaker;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Starts the game's data as the splash screen does: the GameManager of the core scene runs
/// Initialize, reading and writing the save in the data folder.
/// </summary>
internal static class TestGame
{
    public static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "dicebreaker-tests-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("DICEBREAKER_DATA", folder);
        return folder;
    }

    public static GameManager Start()
    {
        Engine.Reset();
        var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.SaveCoverImage = new Texture2D(1, 1);
        IEnumerator initialize = gameManager.Initialize();
        for (int i = 0; initialize.MoveNext(); i++)
        {
            Assert.True(i < 10, "Initialize did not end");
        }
        return GameManager.Instance;
    }

    /// <summary>
    /// The game as the splash screen leaves it: the data started and the example's core scene
    /// loaded, with every scene and prefab of the example registered.
    /// </summary>
    public static GameManager StartInCore()
    {
        GameManager gameManager = Start();
        Example.Scenes.Register();
        SceneManager.LoadScene("core", LoadSceneMode.Additive);
        return gameManager;
    }
}
