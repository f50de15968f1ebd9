/*
 * Swaps which of two targets is active, by arrow key or by an on-screen button in the bottom
 * corner on the side to switch toward.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ToggleTarget : MonoBehaviour
{
	public Transform target1;

	public Transform target2;

	private void Start()
	{
		target1.gameObject.SetActive(true);
		target2.gameObject.SetActive(false);
	}

	private void Update()
	{
		// Each key acts from only one side: Left switches while target1 is active, Right while
		// target2 is, so a held key flips the targets only once.
		if (Input.GetKey(KeyCode.LeftArrow) && !target2.gameObject.activeInHierarchy)
		{
			ToggleTargets();
		}
		if (Input.GetKey(KeyCode.RightArrow) && !target1.gameObject.activeInHierarchy)
		{
			ToggleTargets();
		}
	}

	private void ToggleTargets()
	{
		target1.gameObject.SetActive(!target1.gameObject.activeInHierarchy);
		target2.gameObject.SetActive(!target2.gameObject.activeInHierarchy);
	}

	private void OnGUI()
	{
		if (target1.gameObject.activeInHierarchy && GUI.Button(new Rect(0f, Screen.height - 20, 100f, 20f), "<"))
		{
			ToggleTargets();
		}
		if (target2.gameObject.activeInHierarchy && GUI.Button(new Rect(Screen.width - 100, Screen.height - 20, 100f, 20f), ">"))
		{
			ToggleTargets();
		}
	}
}
