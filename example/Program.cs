// The game's start: builds the scene and runs the player on typed lines from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Player.Reset(Application.persistentDataPath);
        Scene.Build();
        // The game loads for a moment before the first typed line.
        Player.Start();
        Player.Wait(1f);
        Player.Run(Console.In);
    }
}
