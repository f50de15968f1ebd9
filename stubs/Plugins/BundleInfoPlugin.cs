// Stand-in for the APK/OBB bundle location Android bridge (outside code): the media folder beside the program.
using System;
using System.IO;

public static class BundleInfoPlugin
{
	public static DirectoryInfo GetBundleDirectory()
	{
		return new DirectoryInfo(Path.Combine(AppContext.BaseDirectory, "Media"));
	}
}
