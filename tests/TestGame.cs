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
    // been away that long since the last save, or had the daily gift that long ago.
    public void Restart(double hoursAway = 0, double giftHoursAgo = 0)
    {
        Engine.Quit();
        if (hoursAway > 0) SaveTimeAgo("DateString", TimeSpan.FromHours(hoursAway));
        if (giftHoursAgo > 0) SaveTimeAgo("GiftDateString", TimeSpan.FromHours(giftHoursAgo));
        if (hoursAway > 0 || giftHoursAgo > 0) SaveSystem.SaveToDisk();
        Start();
    }

    // Sends the game to the background and back, as if it had been away that long.
    public void PauseAndResume(double secondsAway)
    {
        Do("pause");
        SaveTimeAgo("DateString", TimeSpan.FromSeconds(secondsAway));
        Do("resume");
    }

    // A saved time (as SavingScript keeps it) that long before now.
    static void SaveTimeAgo(string key, TimeSpan ago) =>
        SaveSystem.SetString(key, DateTime.Now.Subtract(ago).ToBinary().ToString());

    // Tutorial 0 to its end: its two waiting steps take a press (and buy the apartment), OK the rest.
    public void FinishFirstTutorial()
    {
        foreach (string command in new[] { "touch 540 960", "tap Tutorial/OK", "tap Tutorial/OK", "touch 540 960", "tap Tutorial/OK", "tap Tutorial/OK" })
            Do(command);
    }

    public void SetMoney(double money)
    {
        Data.money = money;
        Data.UpdateMoneyText();
        Do("wait 1"); // the panels' price check enables the buttons again
    }

    public void SetDiamonds(double diamonds)
    {
        Data.diamonds = diamonds;
        Data.UpdateDiamondsText();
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
