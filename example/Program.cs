// The start: does Unity's part as host (builds the scenes with the game's components, runs frames, sends input).
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine("example: not written yet");
    }
}
