// Stand-in for the comScore analytics Android bridge (outside code): loading prints one line.
using System;

public static class SellariaComScorePlugin
{
	public static void LoadComScore()
	{
		Console.WriteLine("[comScore] load");
	}
}
