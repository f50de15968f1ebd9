/*
 * Lives on a GameObject that holds an NGUI UIAtlas. When a bundle loads, it points that atlas's
 * replacement at the atlas inside the bundle. Each failed check logs an error and returns, and
 * every exit calls UnloadBundle(false) and then Resources.UnloadUnusedAssets. The failure callback
 * only logs, and only in verbose mode.
 */
using UnityEngine;


//=================================================================
[AddComponentMenu("NGUI/UI/CDNAtlasRef")]
public class CDNAtlasRef : MonoBehaviour
{
	//= GETTERS ==================================================/
	public string AtlasName{ get{return gameObject.name;} private set{} }
	/// <summary>
	/// GetComponent runs on every read, and OnAtlasLoaded reads Atlas several times.
	/// </summary>
	public UIAtlas Atlas{ get{return gameObject.GetComponent<UIAtlas>();} private set{} }

	//= CALLBACKS ================================================/
	public void OnAtlasLoaded(BundleInfo bundleInfo, object customData)
	{
		Debug.Log(string.Format("OnAtlasLoaded - bundleInfo.Name : {0} - atlasName : {1}", bundleInfo.Name, AtlasName));

	    if (null == bundleInfo.Asset)
		{
	        Debug.LogError(string.Format("CDNAtlas - OnAtlasLoaded asset name ({0}), but bundleInfo.Asset is null", AtlasName));
			bundleInfo.UnloadBundle(false);

			Resources.UnloadUnusedAssets();
	        return;
	    }

	    GameObject go = bundleInfo.Asset as GameObject;
	    if (null == go)
	    {
	        Debug.LogError(string.Format("CDNAtlas - OnAtlasLoaded asset name ({0}), go is null : {1}", AtlasName, go));
			bundleInfo.UnloadBundle(false);

			Resources.UnloadUnusedAssets();
	        return;
	    }

		UIAtlas newAtlas = go.GetComponent<UIAtlas>();
		if (null == newAtlas)
		{
	        Debug.LogError(string.Format("CDNAtlas - OnAtlasLoaded : {0}, go is valid : {1} but atlas component not found", AtlasName, go));
			bundleInfo.UnloadBundle(false);

			Resources.UnloadUnusedAssets();
	        return;
	    }

	    // The local atlas must already have a replacement, because the texture comparison below
	    // goes through it.
	    if (Atlas.replacement == null)
	    {
	        Debug.LogError(string.Format("CDNAtlas - OnAtlasLoaded : {0}, go is valid : {1} but Atlas.replacement is null", AtlasName, go));
			bundleInfo.UnloadBundle(false);

			Resources.UnloadUnusedAssets();
	        return;
	    }

		if (newAtlas.spriteMaterial == null || Atlas.replacement.spriteMaterial == null)
		{
			Debug.LogError(string.Format("CDNAtlas - OnAtlasLoaded : {0}, go is valid : {1} but Atlas.replacement is {2} and newAtlas.replacement is {3}", AtlasName, go, newAtlas.spriteMaterial, Atlas.replacement.spriteMaterial));
			bundleInfo.UnloadBundle(false);

			Resources.UnloadUnusedAssets();
			return;
		}

	    // Only the main texture names are compared. If both are named "ui_main", the bundle atlas
	    // is ignored even when its content differs.
	    if (newAtlas.spriteMaterial.mainTexture.name != Atlas.replacement.spriteMaterial.mainTexture.name)
	    {
	        Atlas.replacement = newAtlas;
	    }

		// The bundle is unloaded after the swap as well, while newAtlas stays referenced through
		// Atlas.replacement.
		bundleInfo.UnloadBundle(false);

		Resources.UnloadUnusedAssets();
	}

	//------------------------------------------------------------
	public void OnAtlasLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
	{
		// This only logs, and only in verbose mode.
		DebugLogCDNAtlasRef(string.Format("OnAtlasLoadFailed - {0} - error : {1}", bundleInfo, error));
	}

	//============================================================/
	public void Restore()
	{
	}

	//= DEBUG ====================================================/
	public static void DebugLogCDNAtlasRef(string message)
	{
	    if (BundleConfig.Instance.IsVerbose)
	    {
	        Debug.Log(string.Format("CDNAtlasRef {0}", message));
	    }
	}
}
