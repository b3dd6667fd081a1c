using System;
using System.Collections.Generic;
using System.IO;

namespace MystHost
{
    /// <summary>
    /// dotnet run --project host -- [--class Mystic|Warrior|Sorcerer|Nomad] [--with options,scepter,...] [script]
    /// Starts a run as Myst and runs the script's commands, or standard input's, one per line.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string className = "Mystic", script = null;
            var plugins = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--class") className = args[++i];
                else if (args[i] == "--with") plugins.AddRange(args[++i].Split(','));
                else script = args[i];
            }
            HostSession session = HostSession.Start(className, plugins, Path.Combine(Path.GetTempPath(), "MystHost", "config"));
            Console.WriteLine(session.Command("status"));
            TextReader input = script != null ? new StreamReader(script) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Console.WriteLine(session.Command(line));
            }
        }
    }
}
