// The start: plays the Unity player's part. Builds the scene of the given build index and runs the frame loop,
// driven by typed commands on standard input (see README).
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int scene = args.Length > 0 && int.TryParse(args[0], out var i) ? i : SceneList.DefaultScene;
            UnityEngine.Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cooking");
            var shell = new Shell(Console.Out);
            shell.Start(scene);
            string line;
            while (!shell.Quit && (line = Console.ReadLine()) != null) shell.Execute(line);
            return 0;
        }
    }
}
