// The start: the host program that plays Unity's part (see Host.cs and Scenes.cs). It boots the game,
// then reads the player's actions from standard input, one a line, and prints the screen after each.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : "saves");
        Console.WriteLine(Host.Screen());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Host.Execute(line);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + e.Message);
                continue;
            }
            Console.WriteLine("> " + line);
            Console.WriteLine(Host.Screen());
        }
    }
}
