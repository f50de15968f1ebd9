using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's texts by key, read from the language's file under Resources (e.g.
/// Localization/English.txt), one "key=value" a line; a language without a file falls back to
/// English. The language pack that AMPS delivers (e.g. LanguagePack_en) has the same form and is
/// read over it.
/// </summary>
public class SellariaLocalization
{
	private static SellariaLocalization sInstance;

	private SystemLanguage _language;
	private Dictionary<string, string> _values = new Dictionary<string, string>();

	public static SellariaLocalization Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new SellariaLocalization();
				// Answered at once when the pack is already on the device, and again after every
				// finished download.
				ManagerSingleton<LocalAssetPathManager>.Instance.RequestForLoad(ImageSourceTool.GetLanguagePackName(), sInstance.OnLanguagePackLoaded);
			}
			return sInstance;
		}
	}

	private SellariaLocalization()
	{
		_language = Application.systemLanguage;
		TextAsset text = Resources.Load("Localization/" + _language) as TextAsset;
		if (text == null)
		{
			_language = SystemLanguage.English;
			text = Resources.Load("Localization/English") as TextAsset;
		}
		Read(text.text);
	}

	/// <summary>
	/// The language's English name, e.g. "English".
	/// </summary>
	public string CurrentLanguage
	{
		get { return _language.ToString(); }
	}

	public string GetValue(string key)
	{
		bool isMissing;
		return GetValue(key, out isMissing);
	}

	/// <summary>
	/// isMissing is true when the key has no text; the key itself is then returned.
	/// </summary>
	public string GetValue(string key, out bool isMissing)
	{
		string value;
		isMissing = !_values.TryGetValue(key, out value);
		return isMissing ? key : value;
	}

	/// <summary>
	/// The whole part with thousands grouped, e.g. 12345.6 gives "12,345".
	/// </summary>
	public string GetFormattedInt(float value)
	{
		return ((int)value).ToString("N0", CultureInfo.InvariantCulture);
	}

	public string GetISO1LanguageCode()
	{
		return Locales.FromSystemLanguage(_language).ToString();
	}

	public string GetCurrentLanguagePackCode()
	{
		return Locales.FromSystemLanguage(_language).ToString();
	}

	/// <summary>
	/// The movies are made in English only.
	/// </summary>
	public bool IsCurrentLanguageMediaSupported()
	{
		return _language == SystemLanguage.English;
	}

	private void OnLanguagePackLoaded(string fileName, string filePath)
	{
		if (File.Exists(filePath))
		{
			Read(File.ReadAllText(filePath));
		}
	}

	private void Read(string text)
	{
		foreach (string line in text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (separator > 0)
			{
				_values[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
			}
		}
	}
}
