/*
 * Each frame, resizes and positions this widget to fill the screen minus a banner strip, in UIRoot
 * manualHeight units. GetBannerHeight maps the screen width, or ForceResolution when it is
 * non-zero, to a banner height in pixels.
 */
using UnityEngine;

public class LayoutZone : MonoBehaviour
{
    public UIRoot UIRoot;
    public int ForceResolution = 0;

    private UIWidget _widget;
    private Transform _cachedTransform;

    public void Awake()
    {
        _widget = GetComponent<UIWidget>();
        _cachedTransform = _widget.transform;
    }

    public void Update()
    {
        UpdateSize();    
    }

    private void UpdateSize()
    {
        float bannerHeight = GetBannerHeight();

        float areaHeight = Screen.height - bannerHeight;
        float ratio = (float)Screen.width/Screen.height;
            
        // Example: a 960x640 screen with banner 100 and manualHeight 640 gives areaHeight 540 and
        // ratio 1.5, so the scale is 960 by 540.
        float textureHeight = (areaHeight / Screen.height) * UIRoot.manualHeight;
        float textureWidth = UIRoot.manualHeight * ratio;

        _cachedTransform.localScale = new Vector3(textureWidth, textureHeight, 1);
        // Raising the centre by half the banner height leaves the banner's strip free along the
        // bottom; in the example y is (100/2/640)*640 = 50.
        _cachedTransform.localPosition = new Vector3(0, (bannerHeight / 2 / Screen.height) * UIRoot.manualHeight, 1);     
    }

    public float GetBannerHeight ()
    {
        int optWidth = (ForceResolution != 0) ? ForceResolution : Screen.width;
        float height = 0f;
        // Unlisted widths get 150 above 1600 and 90 otherwise; for 1024 and 1280 the height also
        // depends on Screen.height.
        switch (optWidth) {
            case 480:
                height = 50;
                break;//iPhone
            case 960:
                height = 100;
                break;//iPhone Retina
            case 1024:
                height = (Screen.height == 600)?95:90;
                break;//iPad
            case 1136:
                height = 100;
                break;//iPhone 5
            case 2048:
                height = 180;  
                break;//iPad Retina
            case 800://Tablet portrait low DPI
                height = 65;
                break;
            case 854://Tablet portrait low DPI
                height = 75;
                break;
            case 1280://Tablet 1Xdpi+ res
                height = (Screen.height == 752)?90:110;
                break;
            case 1196:
                height = 110; 
                break;//Tablet Xperia (Forced)
            case 2560:
                height = 150; 
                break;//Tablet Xperia (Forced)
            case 1920:
                height = 150; 
                break;//Tablet high dpi
            default:
                height=(optWidth>1600)?150:90;
                // Tablet height
                break;
        }
        return height;
    }
}
