/*
 * Supplies a MeshRenderer's main texture name as the bundle asset name and swaps in the loaded
 * renderer's material.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/CDNMeshRendererTexture")]
public class CDNMeshRendererTexture : CDNAssetInfo<MeshRenderer>
{
    private MeshRenderer _meshRenderer;

	protected override void Awake()
	{
		base.Awake();

		_meshRenderer = gameObject.GetComponent<MeshRenderer>();
	}

	/// <summary>
	/// Relies on Awake having cached the renderer.
	/// </summary>
	public override string AssetName
	{
		get
		{
			return _meshRenderer.material.mainTexture.name;
		}
	}

	public override void LoadCurrentAsset(MeshRenderer meshRenderer)
	{
		_meshRenderer.material = meshRenderer.material;
	}

	public override void UnloadCurrentAsset()
	{
		Resources.UnloadAsset(_meshRenderer.material.mainTexture);
	}
}
