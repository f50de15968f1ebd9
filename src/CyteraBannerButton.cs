/*
 * Banner click handler: only when the parent's UITexture already holds a texture does it log a
 * page view and open the Android banner URL from the ad data.
 */
using UnityEngine;

public class CyteraBannerButton : MonoBehaviour
{
	private void OnClick()
	{
		if (base.transform.parent.GetComponent<UITexture>().mainTexture != null)
		{
			AnalyticsEvent.SendPageViewLogEvent("Cytera Banner", AssetBundleJSONDataLoader<AdManager_Data>.Instance.CyteraBannerAndroidURL);
			AnalyticsEvent.showWebPage("Cytera Banner", AssetBundleJSONDataLoader<AdManager_Data>.Instance.CyteraBannerAndroidURL);
		}
	}
}
