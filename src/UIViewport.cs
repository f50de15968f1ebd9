/*
 * Each LateUpdate projects the two corner transforms through the source camera into screen pixels.
 * It divides them by the screen size to get a normalized viewport rect, and scales the
 * orthographic size by the rect height. Both values are assigned only when they change.
 */
using UnityEngine;

/// <summary>
/// Fits the camera's viewport to the screen area between two transforms.
/// </summary>

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 sp1 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 sp2 = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Screen y grows upward, so the bottom-right point gives the rect's y. Example: screen
			// 1000x500, sp1 (100,400), sp2 (600,100) gives rect (0.1, 0.2, 0.5, 0.6).
			Rect rect = new Rect(sp1.x / Screen.width, sp2.y / Screen.height,
				(sp2.x - sp1.x) / Screen.width, (sp1.y - sp2.y) / Screen.height);

			float size = fullSize * rect.height;

			if (rect != mCam.rect)
			{
				mCam.rect = rect;
			}

			if (mCam.orthographicSize != size)
			{
				mCam.orthographicSize = size;
			}
		}
	}
}
