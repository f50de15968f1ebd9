/*
 * Each frame, sets the UIStretch to full height and a width equal to the current texture's aspect
 * ratio, keeping the image's proportions.
 */
using UnityEngine;

public class FixStretchSizeByTextureSize : MonoBehaviour
{
	private void Awake()
	{
		this._texture = base.gameObject.GetComponent<UITexture>();
		this._stretch = base.gameObject.GetComponent<UIStretch>();
	}

	private void Update()
	{
		// An 800 by 480 texture gives about 1.67.
		float textureAspect = (float)this._texture.mainTexture.width / (float)this._texture.mainTexture.height;
		this._stretch.relativeSize.y = 1f;
		this._stretch.relativeSize.x = textureAspect;
	}

	private Transform _cachedTransform;

	private UITexture _texture;

	private UIStretch _stretch;
}
