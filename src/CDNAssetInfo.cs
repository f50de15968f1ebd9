/*
 * A generic MonoBehaviour base that registers itself with the CDNBundleManager and is given
 * bundles as they load. OnAssetLoaded gets a T out of a bundle, either as a component of a
 * prefab's GameObject or as the Texture2D itself when T is exactly Texture2D. It then passes the T
 * to the overridable IsNewAsset, UnloadCurrentAsset and LoadCurrentAsset hooks, in that order. The
 * base hooks do nothing, return null for AssetName, or treat every asset as new.
 */
using UnityEngine;


//=================================================================
// CDNAssetInfo, add as component to your object to enter the CDN system
[AddComponentMenu("NGUI/UI/CDNAssetInfo")]
public class CDNAssetInfo<T> : MonoBehaviour, ICDNAssetInterface where T: Object
{
	//= VARIABLES ================================================/
	private bool BundleRegistered = false;

	//= INIT/TERM ================================================/
    protected virtual void Awake()
    {
		RegisterBundle();
    }

    protected virtual void OnEnable()
    {
		RegisterBundle();
    }

	protected void RegisterBundle()
	{
		// Awake and OnEnable both call this, and the flag keeps it to one Register call. OnDestroy
		// never clears the flag.
		if (false == BundleRegistered)
		{
			ManagerSingleton<CDNBundleManager>.Instance.Register(this);
			BundleRegistered = true;
		}
	}

	public void OnDestroy()
	{
		// Unregistering is skipped when the manager singleton reports that it is not valid.
		if (ManagerSingleton<CDNBundleManager>.IsValid())
		{
			ManagerSingleton<CDNBundleManager>.Instance.Unregister(this);
		}
	}

	//= GETTERS ==================================================/
	public string GameObjectName{ get{return gameObject.name;} private set{} }

	/// <summary>
	/// Returns null unless a subclass overrides it.
	/// </summary>
	public virtual string AssetName{ get{return null;} }

	//= METHODS ==================================================/
	public virtual void LoadCurrentAsset(T newAsset){}
	public virtual void UnloadCurrentAsset(){}
	protected virtual void LoadFailed(){}
	/// <summary>
	/// Returning true for every asset means each load unloads the current asset and loads the new
	/// one, even when they are the same.
	/// </summary>
	protected virtual bool IsNewAsset(T newAsset){return true;}

	//= CALLBACKS ================================================/
	public virtual void OnAssetLoaded(BundleInfo bundleInfo, object customData)
	{
		// This log is written every time, unlike DebugLogCDNAssetInfo, which writes only in
		// verbose mode.
		Debug.Log(string.Format("OnAssetLoaded - bundleInfo.Name : {0} - GameObjectName : {1}", bundleInfo.Name, GameObjectName));

		if (null == bundleInfo.Asset)
		{
			Debug.LogError(string.Format("CDNAssetInfo - OnAssetLoaded GameObjectName ({0}), but bundleInfo.Asset is null", GameObjectName));
	        return;
	    }

		// Stays null for bundle types other than Prefab and Texture2D, and for Texture2D when T is
		// not Texture2D. In that case the method returns before IsNewAsset and LoadCurrentAsset.
		T asset = null;
		switch (bundleInfo.BundleType)
		{
		    case BundleInfo.BundleTypes.Prefab:
	            GameObject go = bundleInfo.Asset as GameObject;
	            if (null == go)
	            {
	                Debug.LogError(string.Format("CDNAssetInfo - OnAssetLoaded GameObjectName({0}), go is null : {1}", GameObjectName, go));
			        return;
	            }

	            // The "as T" cast yields null when the prefab has no component of type T, and the
	            // check below catches that.
	            asset = go.GetComponent(typeof(T)) as T;
	            if (null == asset)
	            {
	                Debug.LogError(string.Format("CDNAssetInfo - OnAssetLoaded : {0}, go is valid : {1} but asset component not found {2}", GameObjectName, go, typeof(T)));
			        return;
	            }
		        break;
		
		    case BundleInfo.BundleTypes.Texture2D:
		        // The types must match exactly. With T set to Texture, a base class of Texture2D,
		        // this takes the error branch and the method returns with nothing loaded.
		        if (object.ReferenceEquals(typeof(T), typeof(Texture2D)))
		        {
		            asset = bundleInfo.Asset as T;
		        }
		        else
		        {
		            Debug.LogError(string.Format("CDNAssetInfo - OnAssetLoaded : trying to load a texture2d, but T is {0}", typeof(T)));
		        }
		        break;
		}
		
		if (null == asset)
		{
			return;
		}

		if (IsNewAsset(asset))
		{
			// The current asset is unloaded before the new one is loaded, so the old one is
			// released first.
			UnloadCurrentAsset();
			LoadCurrentAsset(asset);
		}
	
		// This runs after every extracted asset, whether or not IsNewAsset accepted it.
		Resources.UnloadUnusedAssets();
	}

	//------------------------------------------------------------
	public virtual void OnAssetLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
	{
		// errorCode and customData are not used here. The subclass reacts through LoadFailed.
		DebugLogCDNAssetInfo(string.Format("OnAtlasLoadFailed - {0} - error : {1}", bundleInfo, error));
		LoadFailed();
	}
	
	//= DEBUG ====================================================/
	public static void DebugLogCDNAssetInfo(string message)
	{
	    if (BundleConfig.Instance.IsVerbose)
	    {
	        Debug.Log(string.Format("CDNAssetInfo - {0}", message));
	    }
	}
}
