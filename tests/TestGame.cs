using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on a clean engine and its own saved-data file.</summary>
public static class TestGame
{
    /// <summary>Points PlayerPrefs at a new empty file and drops every cache that holds saved data.</summary>
    public static string FreshSave()
    {
        string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", path);
        Restart();
        return path;
    }

    /// <summary>What a new process sees: no objects, and saved data read again from the file.</summary>
    public static void Restart()
    {
        Engine.Reset();
        typeof(PersistedData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>Boots the host on fresh saved data, or on the saved data already chosen.</summary>
    public static void Boot(bool freshSave = true)
    {
        if (freshSave)
            FreshSave();
        else
            Restart();
        HostGame.Boot();
    }

    /// <summary>Plays frame by frame until condition holds, for at most the given seconds, and asserts that it holds.</summary>
    public static void Until(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds / HostGame.FrameTime && !condition(); i++)
            Engine.Frame(HostGame.FrameTime);
        Assert.True(condition());
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
            HostGame.Run(command);
    }
}
