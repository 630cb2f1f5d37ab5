using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game in the host, as the player does, with save files of its own.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Saves = Path.Combine(Path.GetTempPath(), "overtake-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        UnityEngine.Random.InitState(7);
        Host.Start(Saves);
    }

    protected static Overtake_GameManager Game
    {
        get { return Overtake_GameManager.GetInstance(); }
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
            Host.Execute(line);
    }

    /// <summary>A new start of the game over the same save files.</summary>
    protected void Restart()
    {
        Assert.Empty(Engine.Errors);
        Host.Start(Saves);
    }

    public virtual void Dispose()
    {
        Assert.Empty(Engine.Errors);
        if (Directory.Exists(Saves))
            Directory.Delete(Saves, true);
    }
}
