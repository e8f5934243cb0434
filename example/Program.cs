// The start: runs the scene named on the command line (default "loading") in real time and reads
// typed lines (see README); end of input quits.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "loading";
        foreach (string arg in args)
        {
            if (arg == "--debug-deal") Scenes.debugDeal = true;
            else scene = arg;
        }
        Driver driver = new Driver(true, scene);
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();
        // The first scene loads and the cards are dealt before the first line is read.
        driver.Wait(1.5f);
        while (!Engine.quitRequested)
        {
            string line;
            if (lines.TryTake(out line))
            {
                Console.WriteLine("> " + line);
                if (!driver.Execute(line)) break;
                driver.Wait(0.5f);
            }
            else if (lines.IsCompleted)
            {
                break;
            }
            else
            {
                driver.Frame();
            }
        }
        return 0;
    }
}
