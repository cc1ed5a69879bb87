using System;
using UnityEngine;

/// <summary>
/// Starts the game, then reads commands from stdin (one a line) until quit or end of input.
/// </summary>
static class Program
{
	static void Main()
	{
		Engine.throwOnException = false;
		Host.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.Write(Host.Run(line));
			if (line.Trim() == "quit")
				break;
		}
	}
}
