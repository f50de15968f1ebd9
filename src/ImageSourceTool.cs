/*
 * Builds localized asset names, looks up their local files, and loads one file into a texture for
 * a single display callback. Names join a base name, the current language pack code and, for some
 * assets, a size tag with '+'. LoadTextureFromAsset reads the file synchronously and hands the
 * texture to displayTexture, or null when the file is missing. It then resets displayTexture to a
 * no-op, so a caller must assign the callback before each load.
 */
using System.IO;

public class ImageSourceTool
{
	public static LocalAssetPathData textureAsset;

	/// <summary>
	/// Starts as a no-op, so invoking it never needs a null check.
	/// </summary>
	public static ImageSourceTool.DisplayTextureDelegate displayTexture = new ImageSourceTool.DisplayTextureDelegate((UnityEngine.Texture _) =>
	{
	});

	private static ImageSourceTool.DisplayTextureDelegate cachedDisplayTexture;

	private static ImageSourceTool.DisplayTextureDelegate previousDisplayTexture;

	public static string GetSplashImageSource(bool highDef = false)
	{
		string assetName = "Image_Splash";
		// With code "en" and highDef, this yields Image_Splash+en+2000x800.
		assetName = assetName + "+" + SellariaLocalization.Instance.GetCurrentLanguagePackCode() + ((!highDef) ? string.Empty : "+2000x800");
		return assetName;
	}

	public static string GetBannerImageSource()
	{
		string assetName = "Image_CyteraBanner";
		assetName += "+";
		assetName += SellariaLocalization.Instance.GetCurrentLanguagePackCode();
		return assetName + "+800x480";
	}

	public static string GetUpsellImageSource()
	{
		string assetName = "Image_Upsell";
		assetName += "+";
		assetName += SellariaLocalization.Instance.GetCurrentLanguagePackCode();
		return assetName + "+800x480";
	}

	public static string GetLanguagePackName()
	{
		return "LanguagePack_" + SellariaLocalization.Instance.GetCurrentLanguagePackCode();
	}

	public static LocalAssetPathData GetSplashImageAsset()
	{
		string localAssetName = ImageSourceTool.GetSplashImageSource(true);
		LocalAssetPathData localAssetPathInfo = ManagerSingleton<LocalAssetPathManager>.Instance.GetLocalAssetPathInfo(localAssetName);
		// A record with an empty path counts as not available and gives null.
		if (!string.IsNullOrEmpty(localAssetPathInfo.FilePath))
		{
			return localAssetPathInfo;
		}
		return null;
	}

	public static LocalAssetPathData GetBannerImageAsset()
	{
		string localAssetName = ImageSourceTool.GetBannerImageSource();
		LocalAssetPathData localAssetPathInfo = ManagerSingleton<LocalAssetPathManager>.Instance.GetLocalAssetPathInfo(localAssetName);
		if (!string.IsNullOrEmpty(localAssetPathInfo.FilePath))
		{
			return localAssetPathInfo;
		}
		return null;
	}

	public static LocalAssetPathData GetUpsellImageAsset()
	{
		string localAssetName = ImageSourceTool.GetUpsellImageSource();
		LocalAssetPathData localAssetPathInfo = ManagerSingleton<LocalAssetPathManager>.Instance.GetLocalAssetPathInfo(localAssetName);
		if (!string.IsNullOrEmpty(localAssetPathInfo.FilePath))
		{
			return localAssetPathInfo;
		}
		return null;
	}

	public static void LoadTextureFromAsset(string fileName, string filePath)
	{
		if (ImageSourceTool.textureAsset != null)
		{
			// Its signature matches LocalAssetPathDelegate, so it can serve as a FileLoaded
			// handler; it detaches itself from the recorded asset first.
			ImageSourceTool.textureAsset.FileLoaded -= new LocalAssetPathData.LocalAssetPathDelegate(ImageSourceTool.LoadTextureFromAsset);
		}
		UnityEngine.Texture texture = null;
		if (File.Exists(filePath))
		{
			// The 4 by 4 size is a placeholder; LoadImage resizes the texture to the decoded
			// image.
			texture = new UnityEngine.Texture2D(4, 4, UnityEngine.TextureFormat.RGB24, false);
			FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
			byte[] imageBytes = new byte[fileStream.Length];
			// Reads the whole file in one call, with its length cast to int.
			fileStream.Read(imageBytes, 0, (int)fileStream.Length);
			((UnityEngine.Texture2D)texture).LoadImage(imageBytes);
			UnityEngine.Debug.Log("texture loaded:" + fileName);
		}
		else
		{
			UnityEngine.Debug.Log("texture does not exist:" + filePath);
		}
		ImageSourceTool.displayTexture(texture);
		ImageSourceTool.displayTexture = new ImageSourceTool.DisplayTextureDelegate((UnityEngine.Texture _) =>
		{
		});
	}

	public delegate void DisplayTextureDelegate(UnityEngine.Texture texture);
}
