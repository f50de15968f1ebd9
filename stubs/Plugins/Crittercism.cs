// Stand-in for the Crittercism crash-reporting plugin (outside code): Init prints one line; nothing is reported.
using System;

public class CrittercismPlugin
{
	static readonly CrittercismPlugin instance = new CrittercismPlugin();
	public static CrittercismPlugin Instance { get { return instance; } }

	public void Init()
	{
		Console.WriteLine("[Crittercism] init");
	}
}
