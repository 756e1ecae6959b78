using System;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The example host: starts the game and reads one command a line from standard input.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			Console.Write(GameHost.Start());
			string line;
			while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
			{
				Console.Write(GameHost.Run(line));
			}
			if (!PlayerLoop.QuitRequested)
			{
				Console.Write(GameHost.Run("quit"));
			}
		}
	}
}
