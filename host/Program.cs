// The host: does Unity's part for the game. It loads the scene, runs 30 frames a second in real
// time and takes the player's commands from standard input (see README).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // Saved preferences are loaded before Build, so scripts started in the scene read them.
        PlayerPrefs.Load();
        Scene.Build();
        var lines = new BlockingCollection<string>();
        // ReadLine blocks, so input is read on a background thread and the frame loop never waits
        // for it. End of input completes the collection and ends the loop.
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
                lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double next = 0;
        // next marks when this frame should end. A frame that runs late skips the sleep, so later
        // frames catch up.
        Action frame = () =>
        {
            Engine.Step(Scene.FrameTime);
            next += Scene.FrameTime;
            var sleep = next - clock.Elapsed.TotalSeconds;
            if (sleep > 0)
                Thread.Sleep(TimeSpan.FromSeconds(sleep));
        };
        // A real-time wait runs frames until that many seconds have passed.
        Commands.Wait = seconds =>
        {
            var end = clock.Elapsed.TotalSeconds + seconds;
            while (clock.Elapsed.TotalSeconds < end)
                frame();
        };
        while (!lines.IsCompleted)
        {
            frame();
            if (!lines.TryTake(out var command))
                continue;
            if (command.Trim() == "quit")
                break;
            Console.WriteLine("> " + command);
            var output = Commands.Run(command);
            if (output.Length > 0)
                Console.WriteLine(output);
        }
        // Reached after "quit" or at the end of input.
        PlayerPrefs.Save();
    }
}
