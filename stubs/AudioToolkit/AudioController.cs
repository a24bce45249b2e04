// Stand-in for the Audio Toolkit's AudioController: it plays no sound, it prints the name.
using System;
using System.Collections.Generic;

public class AudioController
{
	public static readonly List<string> Played = new List<string>();

	public static void Play(string name)
	{
		Played.Add(name);
		Console.WriteLine("sound: " + name);
	}

	public static void Stop(string name)
	{
		Console.WriteLine("sound: stop " + name);
	}
}
