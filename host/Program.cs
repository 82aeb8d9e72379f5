// The start: does the engine's part for the game (filled in by the start's work).
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
