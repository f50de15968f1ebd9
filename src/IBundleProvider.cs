using UnityEngine;

/// <summary>
/// A source of bundles other than the cache folder, installed in BundleLibrary.BundleProvider. It
/// is asked for a bundle only when the file is not in the cache; in "normal bundles" mode it
/// serves bundle files, otherwise it loads the assets and scenes itself.
/// </summary>
public interface IBundleProvider
{
	bool IsNormalBundles { get; }

	string GetPath(string bundlePath);

	Object LoadAsset(string bundlePath, string extension);

	void LoadScene(string path);

	void LoadSceneAdditive(string path);

	bool WipeAsset(string bundlePath);
}
