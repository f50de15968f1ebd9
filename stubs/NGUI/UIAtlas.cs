// Stand-in for NGUI 2 (outside code): UIAtlas; a reference atlas hands out its replacement's material.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] UIAtlas mReplacement;

	public UIAtlas replacement { get { return mReplacement; } set { mReplacement = value; } }
	public Material spriteMaterial { get { return mReplacement != null ? mReplacement.spriteMaterial : null; } }
}
