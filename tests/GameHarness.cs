using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start does: scenes registered by the start, frames stepped by hand, a
/// fresh save folder and fresh singletons for each test.
/// </summary>
public sealed class GameHarness : IDisposable
{
    public readonly string SaveFolder;
    public readonly List<string> Log = new List<string>();

    public GameHarness(string saveFolder = null)
    {
        SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveFolder);
        ResetGameStatics();
        Engine.Reset(SaveFolder);
        Engine.Log = line =>
        {
            lock (Log) Log.Add(line);
        };
        Program.RegisterScenes();
    }

    /// <summary>Loads the boot scene and runs until the home screen has started.</summary>
    public MainSceneController Boot()
    {
        Engine.LoadScene("Boot");
        MainSceneController home = null;
        Assert.True(RunUntil(() => (home = Find<MainSceneController>()) != null && Started(home), 60), "home screen never opened:\n" + string.Join("\n", Log.TakeLast(30)));
        Run(0.5f);
        return home;
    }

    /// <summary>The home screen, with the earnings thread stopped unless the job needs it (it adds gold in real time).</summary>
    public MainSceneController Home(bool earnings = false)
    {
        var home = Boot();
        if (!earnings) EarningsManager.Instance.StopEaring();
        return home;
    }

    public void Run(float seconds, float dt = 0.05f)
    {
        for (float t = 0; t < seconds; t += dt) Engine.Step(dt);
    }

    public bool RunUntil(Func<bool> done, float maxSeconds, float dt = 0.05f)
    {
        for (float t = 0; t < maxSeconds; t += dt)
        {
            if (done()) return true;
            Engine.Step(dt);
            System.Threading.Thread.Sleep(1); // lets file reads and the earnings thread move on
        }
        return done();
    }

    /// <summary>Steps frames in real time, for the earnings thread, which counts its own ticks.</summary>
    public bool WaitReal(Func<bool> done, float maxSeconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < maxSeconds)
        {
            if (done()) return true;
            System.Threading.Thread.Sleep(33);
            Engine.Step(0.033f);
        }
        return done();
    }

    public void Tap(string name)
    {
        Assert.True(Engine.Tap(name), "no active button " + name);
        Engine.Step(0.05f);
    }

    /// <summary>Presses a button found by reference (a row of a list, a slot), as a tap would.</summary>
    public void Press(UnityEngine.UI.Button button)
    {
        Assert.True(button.isActiveAndEnabled && button.interactable, button.name + " is not active");
        button.onClick.Invoke();
        Engine.Step(0.05f);
    }

    public static T Find<T>(string name = null) where T : class => Engine.Find<T>(name);

    public static string TextOf(string name) => Engine.Find<UnityEngine.UI.Text>(name)?.text;

    public static bool Started(MonoBehaviour b) => b.started;

    /// <summary>The engine errors seen so far, as text (the game's exceptions are logged, as Unity does).</summary>
    public string Errors => string.Join("\n", Engine.Errors.Select(e => e.ToString()));

    public void Dispose()
    {
        StopEarnings();
        Engine.Log = Console.WriteLine;
    }

    private static void StopEarnings()
    {
        var field = typeof(EarningsManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
        (field?.GetValue(null) as EarningsManager)?.StopEaring();
    }

    /// <summary>Singletons and static queues of the game start empty, as in a new process.</summary>
    private static void ResetGameStatics()
    {
        StopEarnings();
        foreach (var type in typeof(Main).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral) continue;
                if (f.FieldType == type && !f.IsInitOnly) f.SetValue(null, null);
                else if (f.GetValue(null) is IList list && !list.IsFixedSize) list.Clear();
                else if (f.GetValue(null) is IDictionary dictionary) dictionary.Clear();
            }
        }
    }
}
