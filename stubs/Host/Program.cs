// Stands in for: the phone's launcher and its user: starts the app as tapping its icon does, then reads the
// user's commands from the keyboard or a piped file and prints the screen after each.
using System;
using System.IO;
using System.Linq;

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// dotnet run --project stubs/Host [-- --tablet] [--data DIR] [--push-token TOKEN]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var tablet = args.Contains("--tablet");
            var data = args.SkipWhile(a => a != "--data").Skip(1).FirstOrDefault() ?? Path.Combine(Path.GetTempPath(), "selnerex-host");
            var screen = HostPlatform.Start(data, tablet);
            var token = args.SkipWhile(a => a != "--push-token").Skip(1).FirstOrDefault();
            if (token != null)
            {
                HostPlatform.PushToken(token);
            }
            Console.WriteLine(screen.Execute("show"));
            var piped = Console.IsInputRedirected;
            while (!screen.Closed)
            {
                if (!piped)
                {
                    Console.Write("> ");
                }
                var line = Console.ReadLine();
                if (line == null)
                {
                    break;
                }
                if (piped && line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line);
                }
                var text = screen.Execute(line);
                if (text != null)
                {
                    Console.WriteLine(text);
                }
            }
            return 0;
        }
    }
}
