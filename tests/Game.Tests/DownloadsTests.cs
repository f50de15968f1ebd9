using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Content bundles from the CDN into the cache, and the images AMPS delivered.
public class DownloadsTests : GameTest
{
	string Cache(string file)
	{
		return Path.Combine(DataPath, "Bundles", file);
	}

	// A CDN folder of our own: one bundle a "name:version[:dependency,...]", its file holding one
	// texture named "name vversion", and the dictionary listing them.
	string Cdn(params string[] bundles)
	{
		string cdn = Path.Combine(DataPath, "cdn");
		Directory.CreateDirectory(cdn);
		string xml = "<UnityBundleDictionary><Entries>";
		foreach (string[] f in bundles.Select(b => b.Split(':')))
		{
			int plus = f[0].IndexOf('+');
			xml += "<Entry><ID>" + (plus < 0 ? f[0] : f[0].Substring(0, plus)) + "</ID>"
				+ (plus < 0 ? "" : "<Tag>" + f[0].Substring(plus + 1) + "</Tag>")
				+ "<Path>" + f[0] + ".tx2d</Path><Version>" + f[1] + "</Version>"
				+ (f.Length > 2 ? "<Dependencies><string>" + f[2].Replace(",", "</string><string>") + "</string></Dependencies>" : "")
				+ (plus < 0 ? "" : "<Tags><string>" + f[0].Substring(plus + 1) + "</string></Tags>") + "</Entry>";
			File.WriteAllText(Path.Combine(cdn, f[0] + (f[1] == "0" ? "" : "." + f[1]) + ".tx2d"), f[0] + " v" + f[1] + "\tTexture2D\n");
		}
		File.WriteAllText(Path.Combine(cdn, "BundleDictionary.xml"), xml + "</Entries></UnityBundleDictionary>");
		return cdn;
	}

	// The bundle settings' CDN address, before the bundle classes read it.
	static void UseCdn(string folder)
	{
		((UnityBundleConfig)Resources.Load("Services/BundleManager")).BundleRemotePaths[0].Path = new Uri(folder).AbsoluteUri;
	}

	// The game quits, and starts again over the same save folder and CDN.
	static void Restart(string cdn)
	{
		StandIn.Quit();
		NewStart();
		UseCdn(cdn);
	}

	static BundleInfo Info(string name)
	{
		return BundleLibrary.Instance.GetBundleInfo(name);
	}

	[Fact]
	public void TheMainMenuFetchesTheLoadingBackgroundFromTheCdnOnceThenLoadsItFromTheCache()
	{
		StandIn.LoadFirstScene("MainMenu");
		Play("frames 5");
		Assert.True(File.Exists(Cache("Image_Background_Loading.tx2d")));
		Assert.Equal(1, Info("Image_Background_Loading").LocalVersion);

		// The next start, with the CDN gone, still has it.
		Restart(Path.Combine(DataPath, "nowhere"));
		StandIn.LoadFirstScene("MainMenu");
		Play("frames 5");
		Assert.Equal("Image_Background_Loading", Info("Image_Background_Loading").Asset.name);
	}

	[Fact]
	public void ASplashImageDeliveredByAmpsIsShownOnTheNextBoot()
	{
		StandIn.LoadFirstScene(Player.BootScene);
		Play("seconds 3");
		Assert.True(File.Exists(Path.Combine(DataPath, "amps", "Image_Splash+en+2000x800.png")));

		StandIn.Quit();
		NewStart();
		StandIn.LoadFirstScene(Player.BootScene);
		Play("frames 3");
		Assert.Equal(1, GameObject.Find("SplashImage").GetComponent<UITexture>().mainTexture.width);
	}

	[Fact]
	public void TheVariantForTheDeviceIsFetchedUnderItsTaggedVersionedFileName()
	{
		UseCdn(Cdn("Img+hd:3", "Img+en:2", "Plain:0"));
		BundleInfo got = null;
		// An English 800x480 device without a retina display.
		BundleDownloadManager.Instance.LoadBundle("Img", false, (b, d) => got = b);
		BundleDownloadManager.Instance.LoadBundle("Plain", false);
		Play("frames 5");

		Assert.Equal("Img+en", got.Name);
		Assert.Equal(2, got.LocalVersion);
		Assert.Equal("Img+en v2", File.ReadAllText(Cache("Img+en.tx2d")).Split('\t')[0]);
		Assert.True(File.Exists(Cache("Plain.tx2d")));
		BundleConfig.Instance.CurrentRetinaDisplay = true;
		Assert.Equal("Img+hd", Info("Img").Name);
		BundleConfig.Instance.CurrentRetinaDisplay = false;
		BundleConfig.Instance.CurrentRetinaDisplayConstrained = true;
		Assert.Equal(int.MinValue, Info("Img+hd").CalculateBundleTagWeight());
	}

	[Fact]
	public void ACachedBundleIsFetchedAgainOnlyWhenTheCdnHasANewerVersion()
	{
		string cdn = Cdn("Img:1");
		UseCdn(cdn);
		BundleDownloadManager.Instance.LoadBundle("Img", false);
		Play("frames 5");

		// Same version: loaded from the cache, the CDN's file is not asked for.
		File.Delete(Path.Combine(cdn, "Img.1.tx2d"));
		Restart(cdn);
		BundleInfo got = null;
		BundleDownloadManager.Instance.LoadBundle("Img", false, (b, d) => got = b);
		Play("frames 5");
		Assert.Equal("Img v1", got.Asset.name);

		// Newer on the CDN: fetched again as soon as the dictionary says so; older: kept.
		Cdn("Img:2");
		Restart(cdn);
		BundleLibrary.Instantiate();
		Play("frames 8");
		Assert.Equal(2, Info("Img").LocalVersion);
		Assert.StartsWith("Img v2", File.ReadAllText(Cache("Img.tx2d")));
		Cdn("Img:1");
		Restart(cdn);
		BundleLibrary.Instantiate();
		Play("frames 8");
		Assert.Equal(2, Info("Img").LocalVersion);
	}

	[Fact]
	public void DependenciesAreFetchedBeforeTheBundleThatNeedsThem()
	{
		UseCdn(Cdn("A:1:B", "B:1:C", "C:1"));
		BundleInfo a = null;
		BundleDownloadManager.Instance.LoadBundle("A", false, (b, d) => a = b);
		List<string> order = new List<string>();
		for (int i = 0; i < 40 && a == null; i++)
		{
			Play("frames 1");
			foreach (string name in new[] { "A", "B", "C" })
				if (Info(name) != null && Info(name).HasLocalBundle && !order.Contains(name))
					order.Add(name);
		}
		Assert.Equal(new[] { "C", "B", "A" }, order);
	}

	[Fact]
	public void AtMostEightBundlesDownloadAtOnce()
	{
		string[] names = Enumerable.Range(0, 10).Select(i => "Img" + i).ToArray();
		UseCdn(Cdn(names.Select(n => n + ":1").ToArray()));
		int loaded = 0, most = 0;
		foreach (string name in names)
			BundleDownloadManager.Instance.LoadBundle(name, false, (b, d) => loaded++);
		for (int i = 0; i < 10; i++)
		{
			Play("frames 1");
			most = Math.Max(most, BundleDownloadManager.Instance.DownloadingCount);
		}
		Assert.Equal(8, most);
		Assert.Equal(10, loaded);
	}

	// A, loaded on its own before, has let go of its download: the group can't take A's asset
	// from it, and says so.
	[Fact]
	public void AGroupWithABundleThatGivesNoAssetIsReportedAsFailed()
	{
		UseCdn(Cdn("A:1", "B:1"));
		BundleDownloadManager.Instance.LoadBundle("A", false);
		Play("frames 5");
		List<BundleInfo.ErrorCode> errors = new List<BundleInfo.ErrorCode>();
		bool loaded = false;
		BundleDownloadManager.Instance.LoadBundlesAndDependencies(new[] { "A", "B" }, false, (b, d) => loaded = true, (b, e, s, d) => errors.Add(e), null);
		Play("frames 5");
		Assert.False(loaded);
		Assert.Equal(new[] { BundleInfo.ErrorCode.BundleLoadError }, errors);
	}

	[Fact]
	public void ABundleTheCdnLacksIsReportedAsFailed()
	{
		string cdn = Cdn("Img:1");
		File.Delete(Path.Combine(cdn, "Img.1.tx2d"));
		UseCdn(cdn);
		List<BundleInfo.ErrorCode> errors = new List<BundleInfo.ErrorCode>();
		BundleDownloadManager.Instance.LoadBundle("Img", false, null, (b, e, s, d) => errors.Add(e));
		BundleDownloadManager.Instance.LoadBundle("Unknown", false, null, (b, e, s, d) => errors.Add(e));
		Play("frames 5");
		Assert.Equal(new[] { BundleInfo.ErrorCode.BundleNameDoesNotExist, BundleInfo.ErrorCode.WWWError }, errors);
		Assert.False(Info("Img").HasLocalBundle);
		Assert.False(File.Exists(Cache("Img.tx2d")));
	}
}
