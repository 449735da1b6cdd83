using System;

/// <summary>
/// The host: builds the menu, then reads one command a line from standard input and answers it.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Host host = new Host();
		Console.WriteLine("menu ready; commands: open, show, state, click, drag, key, type, frames, wait");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line);
			Console.WriteLine(host.Run(line));
		}
	}
}
