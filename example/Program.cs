using System;

// Starts the game on the engine's stand-in and plays it by typed commands, one a line.
public static class Program
{
	public static void Main(string[] args)
	{
		Host.Start(args.Length > 0 ? args[0] : "playerprefs.txt", 0);
		Console.Write(Host.Show());
		for (string line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
		{
			if (line.Trim() == "") continue;
			try
			{
				Host.Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
			Console.Write(Host.Show());
		}
		Host.Quit();
	}
}
