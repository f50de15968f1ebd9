using System.Collections.Generic;
using UnityEngine;

public class CDNAtlasConfig : ScriptableObject
{
	private const string kResourcesPath =				"Assets/Resources/";
	private const string kPath =						"Atlas/";
	private const string kFileName =					"_AtlasConfig";
	private const string kExtension =					".asset";

	[SerializeField] private List<string> _atlasNames = new List<string>();

	private static CDNAtlasConfig _config = null;

	public List<string> AtlasNames { get { return _atlasNames; } }

#if UNITY_EDITOR

	public static CDNAtlasConfig Instance
	{
		get
		{
			if (_config == null)
			{
				_config = Resources.Load(kPath + kFileName) as CDNAtlasConfig;
			}

			if (_config == null)
			{
				_config = ScriptableObject.CreateInstance<CDNAtlasConfig>();
			}

			return _config;
		}
	}
#else

	public static CDNAtlasConfig Instance
	{
		get
		{
			if (_config == null)
			{
				_config = Resources.Load(kPath + kFileName) as CDNAtlasConfig;
			}

			if (_config == null)
			{
				_config = ScriptableObject.CreateInstance<CDNAtlasConfig>();
			}

			return _config;
		}
	}

#endif
}
