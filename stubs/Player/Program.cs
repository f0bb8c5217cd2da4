// Stand-in for the Unity player (host program; Unity engine, not available here): registers the scene
// table, loads the bootstrap scene "Update", runs frames and reads commands from standard input, one a
// line; at the end of input it quits as the app would. Usage: Player [--entry GameApp|GameApp2]
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string entry = "GameApp";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--entry" && i + 1 < args.Length) entry = args[++i];
            else { Console.Error.WriteLine("usage: Player [--entry GameApp|GameApp2]"); return 2; }
        }
        if (entry != "GameApp" && entry != "GameApp2") { Console.Error.WriteLine("unknown entry: " + entry); return 2; }
        Console.OutputEncoding = new UTF8Encoding(false);
        SceneTable.Register(entry);
        SceneManager.LoadScene("Update");
        EngineRuntime.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!PlayerCommands.Run(line, Console.Out)) return 0;
        EngineRuntime.Quit();
        return 0;
    }
}
