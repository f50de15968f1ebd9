using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// Toxicity Challenge: the game manager (runner, control and controller prefabs, camera, HUD, start
	/// in the middle lane), the track generator over the three block prefabs, the block pool, the
	/// camera, the HUD's two labels and the touch input.
	/// </summary>
	public static class ToxicityChallenge_GameplaySetup
	{
		public static void Build()
		{
			GameObject track = new GameObject("TrackGenerator");
			TrackGenerator generator = track.AddComponent<TrackGenerator>();
			Inspector.Set(generator, "mto_PathComponentPaths", new List<string>
			{
				"ToxicityChallenge/TCBlock_Big", "ToxicityChallenge/TCBlock_Medium", "ToxicityChallenge/TCBlock_Small"
			});
			Inspector.Set(generator, "mi_PrefabsPreloadCount", 4);
			// One block fits each path width, so blocks repeat.
			Inspector.Set(generator, "mi_MinimalBlockCountBeforeRepet", 0);
			new GameObject("PathComponentPool").AddComponent<PathComponentPool>();

			GameObject cameraObject = new GameObject("Camera");
			cameraObject.AddComponent<Camera>();
			ToxicityChallengeCamera camera = cameraObject.AddComponent<ToxicityChallengeCamera>();

			GameObject hud = new GameObject("HUD");
			ToxicityChallenge_HUD hudScript = hud.AddComponent<ToxicityChallenge_HUD>();
			Inspector.Set(hudScript, "mo_TilesLeftLabel", Inspector.Child(hud, "TilesLeft").AddComponent<UILabel>());
			Inspector.Set(hudScript, "mo_GameTimerLabel", Inspector.Child(hud, "GameTimer").AddComponent<UILabel>());

			new GameObject("InputController").AddComponent<InputController>().mte_ActiveControlModes = new[] { InputControl.eControlMode.ke_Normal };

			GameObject managerObject = new GameObject("GameManager");
			ToxicityChallengeGameManager manager = managerObject.AddComponent<ToxicityChallengeGameManager>();
			ToxicityChallengeMC mc = Prefab<ToxicityChallengeMC>("ToxicityChallenge/TCMC");
			manager.pto_MCPrefabs = new[] { mc, mc };
			Inspector.Set(manager, "mo_MCControlPrefab", Prefab<ToxicityChallengeMCControl>("ToxicityChallenge/TCMCControl"));
			Inspector.Set(manager, "mo_MCControllerPrefab", Prefab<ToxicityChallengeMCController>("ToxicityChallenge/TCMCController"));
			Inspector.Set(manager, "mo_ToxicityChallengeCamera", camera);
			manager.po_HUD = hudScript;
			manager.pe_MCStartLane = ToxicityChallengeMCController.eLanes.ke_Lane3;
		}

		static T Prefab<T>(string path) where T : Component
		{
			return ((GameObject)Resources.Load(path)).GetComponent<T>();
		}
	}
}
