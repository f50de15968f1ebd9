/*
 * Downloaded banner texture that starts hidden in Awake, is shown and resized when a non-null
 * texture loads, and is hidden when loading fails.
 */
using UnityEngine;

public class CyteraBanner : CDNUITexture
{
	public override string AssetName
	{
		get
		{
			return "Image_CyteraBanner";
		}
	}

	public override void LoadCurrentAsset(UnityEngine.Texture2D newTexture)
	{
		base.LoadCurrentAsset(newTexture);
		if (newTexture != null)
		{
			this.Show();
			// Pixel scale: x is the screen width, y the texture's height, and z is unchanged.
			this._texture.transform.localScale = new Vector3(Screen.width, this._texture.mainTexture.height, this._texture.transform.localScale.z);
		}
	}

	protected override void LoadFailed()
	{
		this.Hide();
	}

	protected override void Awake()
	{
		base.Awake();
		this.Hide();
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public int ForceScreenWidth;
}
