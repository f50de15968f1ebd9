/*
 * Holds serialized references to an FBX source object and two source path strings for the
 * inspector.
 */
using UnityEngine;

public class SellariaPrefab : MonoBehaviour
{
    [SerializeField]
    private GameObject FBXSource;

    [SerializeField]
    private GameObject _fbxSource; public GameObject FBXSourceRef { get { return _fbxSource; } set { } }

    [SerializeField]
    private string _fbxSourcePath;

    [SerializeField]
    private string _prefabSourcePath;

	public SellariaPrefab PrefabSourceRef { get { return null; } set { } }

	//----------------------
	public void FixPrefab()
	{

	}

	//----------------------
	public void FixFBXSource()
	{

	}
}
