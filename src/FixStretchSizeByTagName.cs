/*
 * Caches UITexture and UIStretch to size the stretch at full height and screen-aspect width.
 */
using UnityEngine;

public class FixStretchSizeByTagName : MonoBehaviour
{
	private void Awake()
	{
		this._texture = base.gameObject.GetComponent<UITexture>();
		this._stretch = base.gameObject.GetComponent<UIStretch>();
	}

	private void DefaultTextureSize()
	{
		// A 1920 by 1080 screen gives x about 1.78 and y 1.
		float screenAspect = (float)Screen.width / (float)Screen.height;
		this._stretch.relativeSize.y = 1f;
		this._stretch.relativeSize.x = screenAspect;
	}

	private const float k_AndroidMaxWidthHeightRatio = 1.85f;

	private Transform _cachedTransform;

	private UITexture _texture;

	private UIStretch _stretch;
}
