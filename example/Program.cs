using System;
using UnityEngine;

// Starts the game on the engine stand-in and plays it from typed lines (see README).
public static class Program
{
	public static void Main()
	{
		Scenes.Boot();
		Console.Write(Driver.Do(""));
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected)
				Console.WriteLine("> " + line);
			Console.Write(Driver.Do(line));
		}
	}
}
