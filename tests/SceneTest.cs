using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game scene as the start does and drives it with the typed commands; the
/// engine is one for the process, so the tests run one at a time.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected const string StartGame = "press Main.StartGame", PastIntro = "wait 14";
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        Console.SetOut(output);
        // The first start ends the scene of the test before; the second builds a seeded one.
        Game.Start();
        UnityEngine.Random.InitState(7);
        Game.Start();
        Run();
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>
    /// Runs the commands and returns what was printed since the last run, status lines included.
    /// </summary>
    protected string Run(params string[] commands)
    {
        foreach (string command in commands)
            Console.WriteLine(Game.Execute(command));
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static T[] FindAll<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
}
