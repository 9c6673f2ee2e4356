using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        // dotnet run --project host [seconds]: boots the game, runs frames until the lobby is reached or the time is up.
        public static int Main(string[] args)
        {
            HostSettings settings = HostSettings.Load();
            if (args.Length > 0 && double.TryParse(args[0], out double seconds)) settings.RunSeconds = seconds;

            using (var start = new Start(settings))
            {
                start.Boot();
                StartState reached = start.Run();
                Console.WriteLine("[host] reached: " + reached + (reached == StartState.Lobby ? " (logged in, lobby)" : ""));
                return reached == StartState.Lobby ? 0 : 1;
            }
        }
    }
}
