using System.Collections.Generic;
using System.Reflection;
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
        Application.logMessageReceived += (message, stackTrace, type) => logs.Add(type == LogType.Exception ? "Exception: " + message : message);
    }

    protected static T Make<T>(string name = "Object") where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// Sets a script's private [SerializeField] field, as a scene file does.
    /// </summary>
    protected static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
    }

    protected void NoExceptions()
    {
        Assert.DoesNotContain(logs, line => line.StartsWith("Exception"));
    }
}
