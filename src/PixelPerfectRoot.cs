/*
 * Sets the UI root to fixed-size scaling and matches its manual height to the screen's pixel
 * height on every frame.
 */
using UnityEngine;

public class PixelPerfectRoot : MonoBehaviour 
{
    public UIRoot Root;

    private void Start()
    {
        if (Root == null)
        {
            Root = gameObject.GetComponent<UIRoot>();
        }

        Root.scalingStyle = UIRoot.Scaling.FixedSize;

        Update();
    }

    private void Update()
    {
        Root.manualHeight = Screen.height;
    }
}
