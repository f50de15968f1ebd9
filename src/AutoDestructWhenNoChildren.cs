using UnityEngine;

/// <summary>
/// Removes its own object once it has no children, for example after every spawned child has been
/// destroyed.
/// </summary>
public class AutoDestructWhenNoChildren : MonoBehaviour
{
	private Transform myTransform;
	
	private void Awake()
	{
		myTransform = transform;
	}
	
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
		// Checked each frame, so an object that starts with no children is destroyed on its first
		// Update.
		if (myTransform.childCount == 0)
		{
			Destroy(gameObject);
		}
	}
}
