/*
 * Binds a UITexture widget to the generic CDN asset loader for Texture2D. It supplies the asset
 * name and the hooks that read, swap and free the widget's texture. The widget is re-enabled when
 * a load ends, whether the load succeeded or failed.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/CDNUITexture")]
public class CDNUITexture : CDNAssetInfo<Texture2D>
{
	protected UITexture _texture = null;

	private bool _isLoaded = false;

	// ---------------------------------------------------------------------- //

	protected override void Awake()
	{
		// The widget is fetched before base.Awake runs, so the overrides below already have it if
		// the base calls them there.
		_texture = gameObject.GetComponent<UITexture>();
		base.Awake();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		_isLoaded = false;

		if (_isLoaded)
		{
			_texture.enabled = false;
		}
	}

	public override string AssetName
	{
		get
		{
			if (_texture == null || _texture.mainTexture == null)
			{
				Debug.Log("Texture is null in : " + gameObject.name + " - " + Application.loadedLevelName);

				return gameObject.name;
			}

			// The name is cut at the first '+', so a texture named "hero+hd" gives the asset name
			// "hero".
			string res = _texture.mainTexture.name;
			int index = res.IndexOf("+");

			if(index != -1)
			{
				Debug.Log(string.Format("Texture has tag in name - auto remove tag :{0} - {1}", res, res.Remove(index)));
				res = res.Remove(index);
			}

			return res;
		}
	}

	public override void OnAssetLoaded(BundleInfo bundleInfo, object customData)
	{
		base.OnAssetLoaded(bundleInfo, customData);

		if(_texture != null)
		{
			_texture.enabled = true;
		}

		_isLoaded = true;
	}

	public override void OnAssetLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
	{
		base.OnAssetLoadFailed(bundleInfo, errorCode, error, customData);

		if(_texture != null)
		{
			_texture.enabled = true;
		}

		_isLoaded = true;
	}

	public override void LoadCurrentAsset(Texture2D newTexture)
	{
		if (_texture != null)
		{
			_texture.mainTexture = newTexture;
		}
	}

	public override void UnloadCurrentAsset()
	{
		if (_texture != null)
		{
			Resources.UnloadAsset(_texture.mainTexture);
			_texture.mainTexture = null;
		}
	}

	protected override bool IsNewAsset(Texture2D newTexture)
	{
		if (_texture != null)
		{
			// A texture counts as new only when it differs from the one on the widget; with no
			// widget, nothing counts as new.
			return _texture.mainTexture != newTexture;
		}
		return false;
	}
}
