using System;

// dotnet run --project Host [SCENE] [--prefs PATH]: starts at SCENE ("Load") with the prefs in PATH (PlayerPrefs' default: PlayerPrefs/prefs.txt),
// then reads commands, one a line, until input ends.
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Load", prefs = null;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--prefs" && i + 1 < args.Length)
				prefs = args[++i];
			else if (!args[i].StartsWith("-"))
				scene = args[i];
			else {
				Console.WriteLine("usage: Host [SCENE] [--prefs PATH]");
				return 1;
			}
		}
		Player player = new Player(prefs, scene);
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim().Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			Console.Write(player.Run(line));
		}
		player.Quit();
		return 0;
	}
}
