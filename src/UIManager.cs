/*
 * A singleton that holds an inspector list of windows, found by their GameObject name. Showing a
 * window closes every other open one. At Start, the window named by StartWindow is shown in a
 * start mode that deactivates all other windows directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : ManagerSingleton<UIManager> {
	
	[SerializeField] private List<UIWindow> _windowList = new List<UIWindow>();
	public string StartWindow = "DebugWindow";

	protected virtual void Start () {
		// finalize the initialization of the window :
		ShowWindowInternal( StartWindow, true ) ;
	
	}

	public virtual void HideWindow( string windowName)
	{
		HideWindowInternal( windowName ) ;
	}
	
	private void HideWindowInternal( string windowName, bool isStartCase = false)
	{
		// Matches the first non-null entry whose GameObject name equals windowName.
		int idx = _windowList.FindIndex((p) => p != null && p.gameObject.name == windowName);

		if (idx == -1 || idx >= _windowList.Count || _windowList[idx] == null) {
				Debug.LogError (string.Format ("Error - UIManager.HideWindowInternal - window : {0} does not exist (or destroyed) on UIManager", windowName));
				return;
		}
		_windowList[idx].Close ();
	}

	public virtual void ShowWindow( string windowName)
	{
		ShowWindowInternal( windowName ) ;
	}

	public void HideAllWindow()
	{
		foreach(UIWindow W in _windowList)
		{
			
			if(W == null)
				continue;
			if( W.IsOpenedOrOpening)
			{
				W.Close();
			}
		}
	}
	
	protected void ShowWindowInternal( string windowName, bool isStartCase = false) {

		int idx = _windowList.FindIndex ((p) => p != null && p.gameObject.name == windowName);

		if (idx == -1 || idx >= _windowList.Count || _windowList [idx] == null ) {
			// In the start case, an empty StartWindow is not an error. Every window is then
			// deactivated and none is opened.
			if(!string.IsNullOrEmpty(StartWindow) || !isStartCase)
			{
				Debug.LogError (string.Format ("Error - UIManager.ShowWindowInternal - window : {0} does not exist (or destroyed) on UIManager", windowName));
				return;
			}
		}

		foreach(UIWindow w in _windowList)
		{
			if( w == null)
					continue;
			// The idx >= 0 guard is needed because idx is -1 in that empty start case.
			if( idx >= 0 && w == _windowList[idx])
			{	// skip : we open this window !
				continue;
			}

			if( isStartCase)
			{
				// Deactivates the window directly, so it skips any closing transition.
				w.gameObject.SetActive(false);
			}
			else
			{
				if( w.IsOpenedOrOpening)
				{
					w.Close();
				}
			}
		}

		if(string.IsNullOrEmpty(StartWindow) && isStartCase)
		{
			return;
		}
		_windowList[idx].Open() ;
	}
}
