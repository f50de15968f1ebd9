// Stand-in for the Crittercism crash-reporting plugin (outside code): Init prints one line; nothing is reported.
using System;

public class CrittersismPlugin
{
	static readonly CrittersismPlugin instance = new CrittersismPlugin();
	public static CrittersismPlugin Instance { get { return instance; } }

	public void Init()
	{
		Console.WriteLine("[Crittercism] init");
	}
}
