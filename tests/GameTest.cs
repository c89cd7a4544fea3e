// Each test starts the game scene as example/ registers it, in a fresh save folder; a script error fails it.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly StringWriter errors = new StringWriter();
    readonly TextWriter stderr = Console.Error;
    protected readonly string save = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Console.SetError(errors);
        Ads.AdNetwork.NoneLoaded = false;
        Scenes.Register();
    }

    /// <summary>Loads a scene (the game by default) from the save folder and runs its first frame.</summary>
    protected void Start(string scene = "game", int seed = 0)
    {
        Host.Boot(save, scene, seed);
        Host.Frame();
    }

    /// <summary>Quits (saving), lets the test change the save, and starts the game again from it.</summary>
    protected void Restart(Action changeSave = null)
    {
        Host.Quit();
        changeSave?.Invoke();
        PlayerPrefs.Save();
        Start();
    }

    protected static string Text(string path) => Host.Find(path).GetComponent<Text>().text;
    protected static void Click(string path) => Assert.Equal("", Host.Click(path));
    protected static bool Active(string path) => Host.Find(path) is GameObject go && go.activeInHierarchy;

    public void Dispose()
    {
        Console.SetError(stderr);
        if (Directory.Exists(save)) Directory.Delete(save, true);
        Assert.Equal("", errors.ToString());
    }
}
