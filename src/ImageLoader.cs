/*
 * Shows a splash texture on this object's UITexture. On the first Update it loads a default
 * texture from Resources and displays it. If a splash asset exists, it also hands displayTexture
 * and the asset to ImageSourceTool and hooks LoadTextureFromAsset to the asset's FileLoaded event,
 * so another texture can be supplied later. The work runs once, guarded by _mustUpdate.
 */
using UnityEngine;

public class ImageLoader : MonoBehaviour {
    public string FallbackPath = string.Empty;

    private bool _mustUpdate = true;

    private UITexture _uiTexture;
    private LocalAssetPathData textureAsset=null;
    public int ForceWidth = 0;
    Texture texture = null;
    public Camera camera ; 

    /* ---------- For NGUI - Start ---------- */
    public void Update()
    {
        if (!_mustUpdate)
            return;
        // Cleared before the UITexture check, so a missing UITexture is not retried on later
        // frames.
        _mustUpdate = false;

        _uiTexture = GetComponent<UITexture>();
        if (_uiTexture == null)
        {
            Debug.Log("UITexture is null ---- Image loader --- ");
            return;
        }

        textureAsset = ImageSourceTool.GetSplashImageAsset(); 
               
        if(textureAsset!=null)
        {   
            ImageSourceTool.displayTexture=displayTexture;
            ImageSourceTool.textureAsset = textureAsset;
            textureAsset.FileLoaded += new LocalAssetPathData.LocalAssetPathDelegate(ImageSourceTool.LoadTextureFromAsset);
        }  
        DisplayDefaultTexture ();
     }
    
    private void DisplayDefaultTexture()
    {
        texture = Resources.Load(ImageSourceTool.GetSplashImageSource(false), typeof(Texture)) as Texture;
        displayTexture (texture);
    }
   
    public void displayTexture(Texture texture)
    {        
        // A texture is applied only when the camera field is also assigned; otherwise the call
        // just logs which of the two is null.
        if (texture != null && camera!=null)
        {
            _uiTexture = GetComponent<UITexture>();
            _uiTexture.mainTexture = texture;
        }
        else
        {
            Debug.Log("Image loader -- Given Texture is["+((texture==null)?"null":"not null")+"] and Given camera is ["+((camera == null)?"null":"not null")+"]");
            return;
        }
    }


    #region MonoBehaviour

    public void OnDestroy()
    {
        // Unloads the texture that DisplayDefaultTexture loaded from Resources.
        if (texture != null)
        {
            Resources.UnloadAsset(texture);
        }
    }

    #endregion
}
