/*
 * Base for the xUnit test classes: its constructor clears the engine, sends Console into a buffer
 * and starts the program, so each test sees a fresh game and can assert on what it printed.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start does, with its output captured; each test begins anew.</summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Player.Reset();
        Console.SetOut(output);
        Program.Start();
    }

    public void Dispose() { Console.SetOut(console); }

    protected string Output { get { return output.ToString(); } }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands) Program.Run(command);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

    protected int Count(string text)
    {
        // Counts non-overlapping occurrences by the length lost when they are removed: "ab" in
        // "abab" gives (4 - 0) / 2 = 2.
        return (Output.Length - Output.Replace(text, "").Length) / text.Length;
    }
}
