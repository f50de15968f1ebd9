using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The game setup the main menu's minigame buttons open: the character (shown by name and
	/// picture, changed by buttons or a swipe across it), one difficulty bubble (DifficultyBubble)
	/// per unlocked difficulty with the selector on the chosen one, the tilt label and the debug
	/// menu. The handlers (NextCharacter, PreviousCharacter, IncreaseDifficulty, DecreaseDifficulty,
	/// ToggleAccelerometer, StartGame, MainMenuClicked, ShowDebugMenu, HideDebugMenu,
	/// ToggleUnlockAllDifficulties) are on the object GameSetupMenu, a bubble's (OnClick) on it.
	/// </summary>
	public static class GameSetup
	{
		public static void Build()
		{
			Camera camera = new GameObject("UICamera").AddComponent<Camera>();
			camera.orthographic = true;
			camera.transform.position = new Vector3(0f, 0f, -10f);
			new GameObject("InputController").AddComponent<InputController>().mte_ActiveControlModes = new[] { InputControl.eControlMode.ke_Normal };

			GameObject root = new GameObject("GameSetupMenu");
			GameSetupMenu menu = root.AddComponent<GameSetupMenu>();
			GameObject character = Inspector.Child(root, "Character");
			Inspector.Set(menu, "_characterLabel", Inspector.Child(root, "CharacterName").AddComponent<UILabel>());
			Inspector.Set(menu, "_characterSprite", character.AddComponent<UISprite>());
			Inspector.Set(menu, "_characterSpriteNames", new List<string> { "Character_Mike", "Character_Sulley" });
			Inspector.Set(menu, "_availableCharacters", new List<GameManager.Characters> { GameManager.Characters.Mike, GameManager.Characters.Sulley });
			Inspector.Set(menu, "_buttonNextCharacter", Inspector.Child(root, "NextCharacterButton"));
			Inspector.Set(menu, "_buttonPreviousCharacter", Inspector.Child(root, "PreviousCharacterButton"));
			character.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);
			InputControl swipe = character.AddComponent<InputControl>();
			swipe.mte_ActiveControlModes = new[] { InputControl.eControlMode.ke_Normal };
			Inspector.Set(menu, "_characterInput", swipe);

			UILabel accelerometer = Inspector.Child(root, "Accelerometer").AddComponent<UILabel>();
			accelerometer.text = "Off";
			Inspector.Set(menu, "_useAccelerometerLabel", accelerometer);
			Inspector.Set(menu, "_bubblePrefab", Resources.Load("DifficultyBubble"));
			Inspector.Set(menu, "_bubblesTable", Inspector.Child(root, "Bubbles").AddComponent<UITable>());
			GameObject selector = Inspector.Child(root, "Selector");
			Inspector.Set(menu, "_Selector", selector);
			Inspector.Set(menu, "_SelectorSprite", selector.AddComponent<UISprite>());
			Inspector.Set(menu, "_debugMenu", Inspector.Child(root, "DebugMenu"));
			Inspector.Set(menu, "_debugMenuButtonOn", Inspector.Child(root, "DebugMenuButtonOn"));
			Inspector.Set(menu, "_debugMenuButtonOff", Inspector.Child(root, "DebugMenuButtonOff"));
		}
	}
}
