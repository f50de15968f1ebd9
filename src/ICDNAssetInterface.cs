/*
 * Contract for objects that name an asset and receive its load result or its error code.
 */
using UnityEngine;

public interface ICDNAssetInterface {
	string AssetName { get; }
	string GameObjectName { get; }
		
	void OnAssetLoaded( BundleInfo bundleInfo, object customData );
	void OnAssetLoadFailed( BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData );

}
