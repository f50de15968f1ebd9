using UnityEngine;

namespace Scenes.UIWindow
{
	/// <summary>
	/// The help popup of the stage selection: three pages, each with its tab icon, a swipe zone
	/// behind them, and the buttons to watch the intro movie and replay the tutorial. Its handlers
	/// (NextPage, PreviousPage, OnWatchIntroClick, OnReplayTutorialClick, Dispose for back) are on
	/// the object PopupInfoSingleton.
	/// </summary>
	public static class PopupInfo
	{
		public static Object Build()
		{
			GameObject go = new GameObject("PopupInfo");
			global::PopupInfo popup = go.AddComponent<global::PopupInfo>();
			popup.TabIconsParent = Inspector.Child(go, "TabIcons");
			popup.TabContainersParent = Inspector.Child(go, "Pages");
			for (int i = 1; i <= 3; i++)
			{
				Inspector.Child(popup.TabIconsParent, "Tab" + i).AddComponent<UISprite>();
				Inspector.Child(popup.TabContainersParent, "Page" + i);
			}
			popup.TabSelectedColor = Color.white;
			popup.TabUnselectedColor = Color.gray;
			popup.MovieButton = Inspector.Child(go, "MovieButton");
			popup.ReplayTutorialButton = Inspector.Child(go, "ReplayTutorialButton");
			popup.ReplayTutorialButton.AddComponent<UIButtonSound>();

			GameObject swipe = Inspector.Child(go, "Background");
			swipe.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);
			popup.BackgroundInputControl = swipe.AddComponent<InputControl>();
			popup.BackgroundInputControl.mte_ActiveControlModes = new[] { InputControl.eControlMode.ke_Normal };
			return go;
		}
	}
}
