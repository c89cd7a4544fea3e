// The start: registers the scenes and prefabs, opens the splash and runs the game on typed commands.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Host.Boot(args.Length > 0 ? args[0] : Path.GetFullPath("save"), "logo");
        Host.Run(Console.In, Console.Out);
    }
}
