using UnityEngine;

namespace Scenes.Services
{
	/// <summary>
	/// The bundle settings: the Android build's bundles and their dictionary come from the CDN, here
	/// the folder Servers/cdn beside the program, named by its absolute file URL.
	/// </summary>
	public static class BundleManager
	{
		public static Object Build()
		{
			UnityBundleConfig config = ScriptableObject.CreateInstance<UnityBundleConfig>();
			config.UseRemoteDictionary = true;
			config.IsVerbose = true;
			UnityBundleConfig.BundleRemotePath cdn = new UnityBundleConfig.BundleRemotePath();
			cdn.Platform = RuntimePlatform.Android;
			cdn.Path = new System.Uri(System.AppContext.BaseDirectory + "Servers/cdn").AbsoluteUri;
			config.BundleRemotePaths.Add(cdn);
			return config;
		}
	}
}
