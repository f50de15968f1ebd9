/*
 * Test component for swapping an NGUI atlas at runtime. Awake points the reference atlas at a
 * local atlas. Each click flips the retina flag, logs the bundle's tag and asks
 * BundleDownloadManager to load the Atlas_MainMenu bundle; the success callback then makes the
 * loaded atlas the replacement. A coroutine also shows how to build an AssetBundle from bytes
 * stored in Resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestAssetBundle : MonoBehaviour
{
    [SerializeField]
    private UILabel _label;

    [SerializeField]
    private UIAtlas _atlasRef;

    [SerializeField]
    private UIAtlas _atlas;

    private bool toggle = false;
    private void Awake()
    {
        _atlasRef.replacement = _atlas;
    }

    void OnClick()
    {
        // The flag takes toggle's value before it flips, so the first click sets false and the
        // second sets true.
        BundleConfig.Instance.CurrentRetinaDisplay = toggle;

        toggle = !toggle;

        BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo("Atlas_MainMenu");
        Debug.Log(bundleInfo.Tag);

        UnityService<BundleDownloadManager>.Instance.LoadBundle("Atlas_MainMenu", false, OnSuccess, OnError, null);
    }

    private void OnSuccess(BundleInfo bundleInfo, object customData)
    {
        Debug.Log(string.Format("bundleInfo.Asset ? {0}", bundleInfo.Asset));

        // Instantiates the loaded asset as a GameObject and makes its UIAtlas the replacement, so
        // widgets that use _atlasRef draw from the loaded atlas.
        GameObject atlasObject = Instantiate(bundleInfo.Asset) as GameObject;
        _atlasRef.replacement = atlasObject.GetComponent<UIAtlas>();

        Debug.Log(string.Format("Atlas not null ? {0} * bundleInfo.Asset ? {1}", _atlasRef.replacement != null, bundleInfo.Asset));
    }

    private void OnError(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {
        Debug.Log("NO " + errorCode.ToString() + " " + error);
    }

    IEnumerator LoadAtlasBundleFromResources()
    {
        TextAsset bundle1 = Resources.Load("Bundle/Atlas_MainMenu_1") as TextAsset;
        Debug.Log(bundle1);
        if (bundle1 != null)
        {
            yield return null;

            // Builds the bundle asynchronously from the text asset's bytes, yielding one frame at
            // a time until isDone.
            var create = AssetBundle.CreateFromMemory(bundle1.bytes);
            while (!create.isDone)
            {
                yield return null;
            }

            create.assetBundle.LoadAll();
            GameObject go = Instantiate(create.assetBundle.mainAsset) as GameObject;
            Debug.Log(create.assetBundle.mainAsset);

            // Unload(true) releases the bundle together with the assets loaded from it.
            create.assetBundle.Unload(true);
        }

        Resources.UnloadAsset(bundle1);
    }
}
