using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host program does, with its own save folder, and drives it with the program's typed input.
public abstract class Play : IDisposable
{
    protected readonly Commands input = new Commands();
    /// <summary>
    /// A new folder for each test keeps saves from leaking between tests; Dispose deletes it.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Play()
    {
        // Set before Game.Start so the game reads and writes its saves in this test's folder.
        UnityEngine.Application.persistentDataPath = folder;
        Game.Start();
    }

    // Each line as the program takes it, with a frame after each.
    protected void Type(params string[] lines)
    {
        foreach (var line in lines)
        {
            input.Run(line);
            // One frame after each line lets the command take effect before the next line runs.
            UnityEngine.EngineLoop.Step();
        }
    }

    public void Dispose()
    {
        // The engine is reset before the save folder is deleted.
        UnityEngine.EngineLoop.Reset();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }
}
