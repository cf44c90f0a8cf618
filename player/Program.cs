using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start of the experience without Unity. Arguments: [cardboard] [--server URL]; without
/// --server, the search server stand-in is started on 127.0.0.1. Reads the visitor's actions
/// from standard input, one a line (see README.md), and prints scene loads and Debug lines.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        bool cardboard = Array.IndexOf(args, "cardboard") >= 0;
        int server = Array.IndexOf(args, "--server");
        string url = server >= 0 ? args[server + 1] : Player.StartServer();
        Engine.OnLog += (type, message) => Console.WriteLine(Stamp() + type + ": " + message);
        Engine.OnSceneLoaded += name => Console.WriteLine(Stamp() + "scene " + name);
        Player player = new Player(url, cardboard);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "" || line.StartsWith("#")) continue;
            Console.WriteLine(Stamp() + "> " + line);
            string output = player.Execute(line);
            if (output != null) Console.WriteLine(output);
        }
    }

    static string Stamp() { return "[" + Engine.Now.ToString("F2", CultureInfo.InvariantCulture) + "s] "; }
}
