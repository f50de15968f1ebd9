/*
 * Lazily created full-screen message window. The first Instance access loads its prefab from
 * Resources, instantiates it and names it. ShowScreen fills the labels and URL button before
 * opening it.
 */
using System;
using UnityEngine;

public class FullScreenEndLevelImage : UIWindow
{
	public static FullScreenEndLevelImage Instance
	{
		get
		{
			if (FullScreenEndLevelImage._instance == null)
			{
				FullScreenEndLevelImage prefab = Resources.Load(FullScreenEndLevelImage.kResourcePath, typeof(FullScreenEndLevelImage)) as FullScreenEndLevelImage;
				FullScreenEndLevelImage._instance = (UnityEngine.Object.Instantiate(prefab) as FullScreenEndLevelImage);
				FullScreenEndLevelImage._instance.name = "FullScreenEndLevelImageSingleton";
			}
			return FullScreenEndLevelImage._instance;
		}
	}

	public static bool IsValid()
	{
		// Tests for an instance without the load that Instance would trigger.
		return FullScreenEndLevelImage._instance != null;
	}

	private void Init(string title, string content, string urlLabel, string url)
	{
		this._contentLabel.text = content;
		this._titleLabel.text = title;
		// Each label hides itself when its text is null or empty.
		this._contentLabel.gameObject.SetActive(!string.IsNullOrEmpty(this._contentLabel.text));
		this._titleLabel.gameObject.SetActive(!string.IsNullOrEmpty(this._titleLabel.text));
		// The URL label stays hidden in every case; the button shows only when a URL is given, and
		// carries it as its target page.
		this._urlLabel.gameObject.SetActive(false);
		this._urlButton.gameObject.SetActive(!string.IsNullOrEmpty(url));
		this._urlButton._webPage = url;
	}

	public static void ShowScreen(string title, string content, string urlLabel, string url)
	{
		// Init runs before Open so the window opens with its new texts.
		FullScreenEndLevelImage.Instance.Init(title, content, urlLabel, url);
		FullScreenEndLevelImage.Instance.Open();
	}

	private void Dispose()
	{
		this.Close();
	}

	private static string _sTitle = null;

	private static string _sContent;

	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _contentLabel;

	[SerializeField]
	private ShowWebPageButton _urlButton;

	[SerializeField]
	private UILabel _urlLabel;

	[SerializeField]
	private CDNUITexture _cdnUITexture;

	protected static FullScreenEndLevelImage _instance;

	private const string kResourcePath = "UIWindow/FullScreenEndLevelImage";

	public delegate void FullScreenEndLevelImageClickDelegate(bool isYes);
}
