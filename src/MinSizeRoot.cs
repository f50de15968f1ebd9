/*
 * Keeps the UI root's virtual screen at least MinWidth by MinHeight by recomputing its fixed
 * manual height every frame.
 */
using UnityEngine;

public class MinSizeRoot : MonoBehaviour 
{

    public UIRoot Root;

    public float MinWidth;
    public float MinHeight;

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
        float ratio = (float)Screen.height / (float)Screen.width;
        float fixedRation = MinHeight / MinWidth;

        // Screens wider than the minimum aspect use MinHeight; others use MinWidth*height/width,
        // e.g. 1024x768 minimum on a 768x1024 screen gives 1365.
        if (ratio < fixedRation)
            Root.manualHeight = (int)MinHeight;
        else
            Root.manualHeight = (int)(MinWidth * ratio);

    }

}
