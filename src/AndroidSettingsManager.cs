using System;
using UnityEngine;

/// <summary>
/// Survives scene loads. ApplySettings puts the receiver of the Android settings messages on this
/// object; from then on each change of the status bar's visibility is passed to
/// StatusBarVisibilityChanged.
/// </summary>
public class AndroidSettingsManager : ManagerSingleton<AndroidSettingsManager>
{
	public Action<bool> StatusBarVisibilityChanged;

	protected override void Init()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void ApplySettings()
	{
		gameObject.AddComponent<AndroidSettingsListener>();
		AndroidSettingsListener.OnStatusBarVisibilityChanged += OnStatusBarVisibilityChanged;
	}

	private void OnStatusBarVisibilityChanged(bool visible)
	{
		if (StatusBarVisibilityChanged != null)
		{
			StatusBarVisibilityChanged(visible);
		}
	}
}
