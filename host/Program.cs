// The start: does the engine's part for the game (its start-up methods, the scenes, the frame loop) and reads the players' input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Game.Start();
        var commands = new Commands();
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                commands.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("[Input] " + (e.InnerException ?? e).Message);
            }
            EngineLoop.Step();
        }
        EngineLoop.RunSeconds(1f);
    }
}
