/*
 * On an NGUI click, asks the UI manager singleton to show the window with the configured name.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Message")]
public class UIButtonShowWindow : MonoBehaviour
{
	[SerializeField] private string _windowNameToShow = null;
	
	void OnClick()
	{
		ManagerSingleton<UIManager>.Instance.ShowWindow(_windowNameToShow);
	}
}
