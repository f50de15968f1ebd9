using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The content screen: the update check, the download question (UIWindow/PopupDialog) and the
	/// progress shown once the download is accepted.
	/// </summary>
	public static class DownloadScene
	{
		public static void Build()
		{
			GameObject ui = new GameObject("UIManager");
			GameObject screen = Inspector.Child(ui, "DownloadingScreen");
			DownloadingScreen downloading = screen.AddComponent<DownloadingScreen>();
			Inspector.Set(downloading, "_backgroundObject", Inspector.Child(screen, "Background"));
			Inspector.Set(downloading, "_progressionLabel", Inspector.Child(screen, "ProgressLabel").AddComponent<UILabel>());
			GameObject progress = Inspector.Child(screen, "Progress");
			progress.SetActive(false);
			Inspector.Set(downloading, "_activateObject", progress);
			Inspector.Set(downloading, "_progressionSlider", Inspector.Child(progress, "ProgressSlider").AddComponent<UISlider>());
			// The popups are put under the scene's UIManager, which opens the screen.
			UIManager manager = ui.AddComponent<UIManager>();
			Inspector.Set(manager, "_windowList", new List<global::UIWindow> { downloading });
			manager.StartWindow = screen.name;
		}
	}
}
