/*
 * Puts the texture from a UITexture on a prefab loaded from a bundle onto the UITexture on the
 * same GameObject. OnTextureLoaded checks the loaded asset step by step, frees the current
 * texture, assigns the new one, then unloads the bundle and any unused assets. OnTextureLoadFailed
 * only logs.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/CDNTexture")]
public class CDNTexture : MonoBehaviour
{
	public string TextureName
	{
		get
		{
			// Null when no texture is assigned; otherwise the name of the current texture, which
			// the load log lines report.
			return OwnTexture.mainTexture ? OwnTexture.mainTexture.name : null;
		}
		private set
		{
		}
	}

	public UITexture OwnTexture
	{
		get
		{
			// Unity's bool test is false for a missing or destroyed component, so the lookup
			// repeats until a UITexture is found.
			if(!_textureUICache)
			{
				_textureUICache = this.gameObject.GetComponent<UITexture>();
			}

			return _textureUICache;
		}
		private set
		{
		}
	}

	private UITexture _textureUICache = null;

	public void OnTextureLoaded(BundleInfo bundleInfo, object customData)
	{
		Debug.Log(string.Format("OnTextureLoaded - bundleInfo.Name : {0} - atlasName : {1}", bundleInfo.Name, TextureName));

		// Each failed check logs an error and returns, so the current texture stays as it is.
		if(bundleInfo.Asset == null)
		{
			Debug.LogError(string.Format("CDNTexture - OnTextureLoaded asset name ({0}), but bundleInfo.Asset is null",TextureName));
			return;
		}

		GameObject resource_go = bundleInfo.Asset as GameObject;

		if(resource_go == null) // ASSET IS NOT VALID, PREVENT CRASHING
		{
			Debug.LogError(string.Format("CDNTexture - OnTextureLoaded asset name ({0}), go is null : {1}",TextureName,resource_go));
			return;
		}

		UITexture resource_texture = resource_go.GetComponent<UITexture>();

		if(resource_texture == null)
		{
			Debug.LogError(string.Format("CDNTexture - OnTextureLoaded : {0}, go is valid : {1} but atlas component not found",TextureName, resource_go));
			return;
		}

		if(OwnTexture.mainTexture)
		{
			Resources.UnloadAsset(OwnTexture.mainTexture);
			OwnTexture.mainTexture = null;
		}

		OwnTexture.mainTexture = resource_texture.mainTexture;

		bundleInfo.UnloadBundle(false);
		Resources.UnloadUnusedAssets();
	}

	public void OnTextureLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
	{
		DebugLogCDNTexture(string.Format("OnTextureLoadFailed - {0} - error : {1}", bundleInfo, error));
	}

	public void Restore()
	{
	}

	public static void DebugLogCDNTexture(string message)
	{
		// Failure messages appear only when the bundle config reports verbose logging.
		if(BundleConfig.Instance.IsVerbose)
		{
			Debug.Log(string.Format("CDNAtlasRef {0}",message));
		}
	}
}
