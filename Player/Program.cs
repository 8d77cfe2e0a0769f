/*
 * The Player: the short host program that does the engine's part. It starts the game as the
 * engine would (the persistent Utils object, then the scene "Main Menu"), then reads commands
 * from standard input, one a line, until "quit", the end of the input or the game quits. What the
 * game does (scene loads, audio played, what the scripts print, errors) is printed.
 */
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Reset();
        Scenes.Start();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            if (!Commands.Run(line))
            {
                break;
            }
        }
    }
}
