using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The main menu: the living room with Mike, the bedroom and the basement with the camera's
	/// place in each, the pre-game ad, the version label and the house banner. The buttons' handlers (Play, OnSettingsClicked, OnClickMoreMonsters, OnClickMoreCytera,
	/// ChaseBelnono, ToxicityChallenge, AvoidTheParent, HideNSneak, GotoLivingRoom, GotoSecondFloor,
	/// GotoBasement) are on the object MainMenu; the banner's tap is CyteraBannerButton OnClick.
	/// </summary>
	public static class MainMenu
	{
		public static void Build()
		{
			GameObject ui = new GameObject("UIManager");
			GameObject root = Inspector.Child(ui, "MainMenu");
			global::MainMenu menu = root.AddComponent<global::MainMenu>();

			Camera camera = new GameObject("MainCamera").AddComponent<Camera>();
			camera.tag = "MainCamera";
			Inspector.Set(menu, "_cameraTransform", camera.transform);
			menu.CameraToDisable = new[] { camera };
			menu.LivingRoomCameraPosition = new GameObject("LivingRoomCameraPosition").transform;
			menu.BedRoomCameraPosition = Room("BedRoomCameraPosition", 10f);
			menu.BasementCameraPosition = Room("BasementCameraPosition", -10f);
			menu.BedRoomUI = Inspector.Child(root, "BedRoomUI").transform;
			menu.BasementUI = Inspector.Child(root, "BasementUI").transform;

			GameObject livingRoom = Inspector.Child(root, "LivingRoomUI");
			menu.LivingRoomUI = livingRoom.transform;
			Inspector.Set(menu, "_mikeAnimator", Inspector.Child(livingRoom, "Mike").AddComponent<Animator>());
			GameObject version = Inspector.Child(livingRoom, "Version");
			version.AddComponent<UILabel>();
			version.AddComponent<VersionNumberString>().key = "MainMenu_Version";
			GameObject banner = Inspector.Child(livingRoom, "CyteraBanner");
			banner.AddComponent<UITexture>();
			banner.AddComponent<CyteraBanner>();
			Inspector.Child(banner, "CyteraBannerButton").AddComponent<CyteraBannerButton>();

			BurstlyInterstitial ad = new GameObject("PreGameAd").AddComponent<BurstlyInterstitial>();
			ad.Zone = BurstlyIds.ZoneIdTypes.PreGame;
			menu.BurstlyPreGameAd = ad;

			UIManager manager = ui.AddComponent<UIManager>();
			Inspector.Set(manager, "_windowList", new List<global::UIWindow> { menu });
			manager.StartWindow = root.name;
		}

		// The camera's place in a room of the house, one floor up or down.
		static Transform Room(string name, float height)
		{
			Transform t = new GameObject(name).transform;
			t.position = new Vector3(0f, height, 0f);
			return t;
		}
	}
}
