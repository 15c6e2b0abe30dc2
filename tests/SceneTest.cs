using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene with progress at its defaults, and can read what the game logs.
/// </summary>
public abstract class SceneTest
{
    protected readonly List<string> logs = new List<string>();

    protected SceneTest()
    {
        Host.Clear();
        PlayerPrefs.DeleteAll();
        UserPrefs.Load();
        Application.logMessageReceived += (message, stackTrace, type) => logs.Add(message);
    }

    protected static T Make<T>(string name = "Object") where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
    }
}
