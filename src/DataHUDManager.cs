/*
 * Keeps a list of UI windows inside a generic manager singleton and forwards each UpdateHUD call
 * to every registered window, in the order they were registered.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataHUDManager<T> : ManagerSingleton<T> where T : Component
{
	// Member Variables
	//-------------------
	List<UIWindow> _windows = new List<UIWindow>();
	
	// Public Methods
	//-----------------
	public void Register(UIWindow window)
	{
		_windows.Add(window);
	}
	
	public void Unregister(UIWindow window)
	{
		_windows.Remove(window);
	}
	
	public void UpdateHUD()
	{
		foreach(var window in _windows)
		{
			window.UpdateHUD();
		}
	}
}
