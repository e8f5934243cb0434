// Starts a scene as the start does, steps it in simulated time, and keeps its saved data and its
// printed lines apart from other tests.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game : IDisposable
{
    public readonly Driver driver;
    public readonly string prefs;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Game(string scene = "main", bool debugDeal = true, string prefs = null)
    {
        this.prefs = prefs ?? Path.GetTempFileName();
        if (prefs == null) File.Delete(this.prefs);
        PlayerPrefs.path = this.prefs;
        Scenes.debugDeal = debugDeal;
        Console.SetOut(output);
        driver = new Driver(false, scene);
        driver.Wait(2);
    }

    public GameControl gc { get { return GameControl.gameControl; } }

    // What the stand-ins and the start printed so far.
    public string Output { get { return output.ToString(); } }

    public void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            driver.Execute(line);
            driver.Wait(0.5f);
        }
    }

    public string Show()
    {
        return driver.Show();
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
    }
}
