// Starts the game the way the example does, in a save folder of its own, and drives it with the
// example's commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class TestGame : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public TestGame()
    {
        Start();
    }

    public void Start()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Folder);
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Host.Out = output;
        Console.SetOut(output);   // the stand-ins print there too (opened URLs, the achievements view)
        Engine.RegisterScene(GameScene.Build);
        Engine.LoadScene();
        Engine.Frame();
    }

    // Quits (OnApplicationQuit) and starts again with the same save folder, as if the player had
    // been away that long since the last save.
    public void Restart(double hoursAway = 0)
    {
        Engine.Quit();
        if (hoursAway > 0)
        {
            SaveSystem.SetString("DateString", DateTime.Now.AddHours(-hoursAway).ToBinary().ToString());
            SaveSystem.SaveToDisk();
        }
        Start();
    }

    // Runs the example's command; returns what it (and the stand-ins) printed.
    public string Do(string command)
    {
        output.GetStringBuilder().Clear();
        Host.Execute(command);
        return output.ToString();
    }

    public string Screen => Host.Screen();
    public DataContainer Data => DataContainer.Instance;

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        Directory.Delete(Folder, true);
    }
}
