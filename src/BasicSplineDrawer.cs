/*
 * The one-shot updateSpline flag rebuilds the spline from goList positions, in the editor or at
 * play time, and the spline is drawn every frame while drawSpline is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BasicSplineDrawer : MonoBehaviour {

	public BasicSpline bspline;
	public bool updateSpline = false;
	public bool drawSpline = true;

	public Transform[] goList;
	public float[] timeList;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (updateSpline)
		{
			updateSpline = false;

			bspline.Clear();

			float t = 0;
			int index = 0;

			foreach (var it in goList)
			{
				if (index < timeList.Length)
				{
					t = timeList[index];
				}

				bspline.parent = gameObject.transform;

				// Passing false defers resampling to the single UpdateSplineData call after the
				// loop.
				bspline.AddNewPoint(it.position, t, false);
				index += 1;
			}

			bspline.UpdateSplineData();
		}

		if (drawSpline)
			bspline.DrawSpline();
	}
}
