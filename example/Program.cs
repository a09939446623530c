// The host program: plays Unity's part. It builds the game's scene, loads it, runs one frame,
// prints the screen, then runs the player's commands from standard input (end of input quits).
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Engine.RegisterScene(GameScene.Build);
        Engine.LoadScene();
        Engine.Frame();
        Host.Show();
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
            Host.Execute(line);
        Engine.Quit();
    }
}
