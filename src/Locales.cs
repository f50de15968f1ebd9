using UnityEngine;

/// <summary>
/// The languages the game knows, named by the short code used in language pack names and bundle
/// tags (e.g. "en").
/// </summary>
public class Locales
{
	public enum Code
	{
		en,
		fr,
		de,
		es,
		it,
		pt,
		nl,
		ru,
		ja,
		ko,
		zh
	}

	/// <summary>
	/// Any language not listed falls back to English.
	/// </summary>
	public static Code FromSystemLanguage(SystemLanguage language)
	{
		switch (language)
		{
			case SystemLanguage.French: return Code.fr;
			case SystemLanguage.German: return Code.de;
			case SystemLanguage.Spanish: return Code.es;
			case SystemLanguage.Italian: return Code.it;
			case SystemLanguage.Portuguese: return Code.pt;
			case SystemLanguage.Dutch: return Code.nl;
			case SystemLanguage.Russian: return Code.ru;
			case SystemLanguage.Japanese: return Code.ja;
			case SystemLanguage.Korean: return Code.ko;
			case SystemLanguage.Chinese: return Code.zh;
			default: return Code.en;
		}
	}
}
