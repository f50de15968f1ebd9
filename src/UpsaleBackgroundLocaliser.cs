/*
 * Loads a localised upsell background through ImageSourceTool when it supplies an asset. Before
 * loading, it stores displayTexture and the asset on ImageSourceTool and subscribes
 * LoadTextureFromAsset to FileLoaded. When no asset is found, or displayTexture gets null, it
 * falls back to the base CDN texture Awake.
 */
using UnityEngine;

public class UpsaleBackgroundLocaliser : CDNUITexture
{
	protected override void Awake ()
    {
        LocalAssetPathData textureAsset = ImageSourceTool.GetUpsellImageAsset();      
        if( textureAsset != null )
        {
            ImageSourceTool.displayTexture = displayTexture;
            ImageSourceTool.textureAsset = textureAsset;
            
            textureAsset.FileLoaded += ImageSourceTool.LoadTextureFromAsset;
            textureAsset.CallLoad();
        }
        else
        {            
            base.Awake();
            return;
        }
	}
	
	void displayTexture(Texture texture)
    {		
		if (texture!= null)
        {
			UITexture ui = GetComponent<UITexture>();
			ui.mainTexture = texture;
		}
        else
        {			
			base.Awake();
			return;
		}
	}
}
