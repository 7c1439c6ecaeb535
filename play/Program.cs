// The start: `dotnet run --project play` starts the game and reads the input commands.
public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start(typeof(Match3Application));
        Host.Run(System.Console.In, System.Console.Out);
        return 0;
    }
}
