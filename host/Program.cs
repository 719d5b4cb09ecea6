// The host example, standing in for Unity's player: starts the scene and turns the lines typed
// (or piped) on standard input into commands, one a line.
using System;

public static class Program
{
	public static void Main()
	{
		GameHost.Start();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "show")
				Console.Write(GameHost.Show());

			if (!GameHost.Run(line))
				break;
		}
	}
}
