// The start: `dotnet run --project play` starts the game and reads the input commands.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        // Match3Application joins the build with the start (issue 9); until then the loop runs alone.
        Type application = typeof(UIWindow).Assembly.GetType("Match3Application");
        if (application != null)
        {
            Host.Start(application);
        }
        else
        {
            Host.CreateScene();
        }
        Host.Run(Console.In, Console.Out);
        return 0;
    }
}
