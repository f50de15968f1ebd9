using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The stage selection: LevelSelect lays out ten capsules (LevelCapsule) between two corners, with
	/// the player's level and the debug menu. Its handlers (OnBackClicked, OnInfoButtonClicked,
	/// ShowDebugMenu, HideDebugMenu, ToggleUnlockAllDifficulties) are on the object LevelSelect, a
	/// stage's on its capsule (OnButtonClick); the info popup is UIWindow/PopupInfo.
	/// </summary>
	public static class LevelSelection
	{
		public static void Build()
		{
			Camera camera = new GameObject("UICamera").AddComponent<Camera>();
			camera.orthographic = true;
			camera.transform.position = new Vector3(0f, 0f, -10f);
			new GameObject("InputController").AddComponent<InputController>().mte_ActiveControlModes = new[] { InputControl.eControlMode.ke_Normal };

			GameObject ui = new GameObject("UIManager");
			GameObject root = Inspector.Child(ui, "LevelSelect");
			LevelSelect select = root.AddComponent<LevelSelect>();
			select.CapsulesGameObject = Inspector.Child(root, "Capsules");
			select.CapsulesZoneTopLeft = Inspector.Child(root, "CapsulesZoneTopLeft", -400f, 160f);
			select.CapsulesZoneBottomRight = Inspector.Child(root, "CapsulesZoneBottomRight", 400f, -200f);
			select.CapsulePrefab = (GameObject)Resources.Load("LevelCapsule");
			select.CapsuleZoneCellPixelWidth = 120f;
			select.CapsuleZoneCellPixelHeight = 120f;
			select.LabelLevel = Inspector.Child(root, "LabelLevel").AddComponent<UILabel>();
			select.DebugMenuButtonOn = Inspector.Child(root, "DebugMenuButtonOn");
			select.DebugMenuButtonOff = Inspector.Child(root, "DebugMenuButtonOff");
			select.DebugMenuButtonLabel = Inspector.Child(root, "DebugMenuButtonLabel");
			select.DebugMenuObject = Inspector.Child(root, "DebugMenuObject");
			Inspector.Set(select.DebugMenuObject.AddComponent<DebugMenu>(), "_labelLevel", Inspector.Child(select.DebugMenuObject, "PlayerLevel").AddComponent<UILabel>());

			UIManager manager = ui.AddComponent<UIManager>();
			Inspector.Set(manager, "_windowList", new List<global::UIWindow> { select });
			manager.StartWindow = root.name;
		}
	}
}
