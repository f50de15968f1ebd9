/*
 * Assembles the chase gameplay scene entirely in code. Build makes top-level objects for the input
 * hub, the camera rig, the UI windows, Belnono and his state-machine control. Under the inactive
 * Prefabs holder it makes one runner per character, all sharing a single model, shadow and pair of
 * sound banks, plus the runner's state-machine control. The game manager is made last and linked
 * to all of these. The Child and Add helpers forward to Inspector, and Add takes alternating field
 * names and values. The order matters: the hurt material is copied from Belnono's renderer, so
 * Belnono must exist before the runner control is built.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The chase (blank art): the input hub, the camera following the runner, the HUD, pause menu,
	/// tally and end windows under the UI manager, Belnono and his state machine, and the game
	/// manager with the runner's prefabs. The track generator of the stage is loaded by the game
	/// manager. Taps on the UI are `click HUD Pause`, `click PauseMenu Resume`, `click TallyScreen
	/// PlayNext` and the like.
	/// </summary>
	public static class ChaseBelnono_GameplaySetup
	{
		public static void Build()
		{
			// The prefabs the scene refers to, kept under an inactive object so only their copies run.
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			// One Shadow object serves as both the normal and the low-res shadow prefab, for every
			// runner and for Belnono.
			GameObject shadow = Child(prefabs, "Shadow");

			// The input hub is a top-level object whose list of active control modes starts empty.
			Add<InputController>(new GameObject("InputController"), "mte_ActiveControlModes", new InputControl.eControlMode[0]);
			CameraManager();
			UI();
			Belnono belnono = Belnono(prefabs, shadow);
			// This control is kept in a variable only so that it can be handed to the game manager
			// at the end of Build.
			BelnonoControl belnonoControl = BelnonoControl(belnono);

			// A single Model with one Animator is shared by every runner. Its ShadowSnap and
			// EndGameShadowSnap children carry exactly the names that Runner passes as the snap
			// point transform names.
			GameObject model = Child(prefabs, "Model");
			model.AddComponent<Animator>();
			Child(model, "ShadowSnap");
			Child(model, "EndGameShadowSnap");
			// Both banks are shared by all runners. The group names are the only contents, because
			// ChaseTrack.Sounds gives each group an empty clip array.
			SoundBank sounds = ChaseTrack.Sounds(Child(prefabs, "RunnerSounds"), "Jump", "Slide", "Impact", "Tumble", "PowerupSpeedBoost",
				"PowerupInvulnerability", "PowerupCapMultiplier", "PowerupCapMagnet", "PowerupTimeBonus", "PowerupBigCap", "Brake", "Ending");
			SoundBank voice = ChaseTrack.Sounds(Child(prefabs, "RunnerVoice"), "Intro", "Fall", "Ride");
			// The array index doubles as the character value, so runners[i] is the runner for
			// (Characters)i, and its object is named after that value.
			ChaseBelnonoMC[] runners = new ChaseBelnonoMC[(int)GameManager.Characters.Count];
			for (int i = 0; i < runners.Length; i++)
			{
				runners[i] = Runner(Child(prefabs, ((GameManager.Characters)i).ToString()), model.GetComponent<Animator>(), shadow, sounds, voice);
			}

			// The runner's state machine is one prefab object that holds all ten state components.
			// Only Start is kept in a variable, because it becomes mo_StartState.
			GameObject control = Child(prefabs, "ChaseBelnonoMCControl");
			State start = control.AddComponent<ChaseBelnonoMCState_Start>();
			control.AddComponent<ChaseBelnonoMCState_Run>();
			control.AddComponent<ChaseBelnonoMCState_Jump>();
			control.AddComponent<ChaseBelnonoMCState_Slide>();
			control.AddComponent<ChaseBelnonoMCState_HitObstacle>();
			control.AddComponent<ChaseBelnonoMCState_Pounce>();
			control.AddComponent<ChaseBelnonoMCState_RideBelnono>();
			control.AddComponent<ChaseBelnonoMCState_Fall>();
			control.AddComponent<ChaseBelnonoMCState_Stunned>();
			control.AddComponent<ChaseBelnonoMCState_End>();
			// new Material makes a separate copy of Belnono's shared material, so renaming it or
			// changing it leaves his own material untouched.
			Material hurt = new Material(belnono.CachedRenderer.sharedMaterial);
			hurt.name = "Hurt";
			// The particle dictionary lives on its own RunnerParticles object under Prefabs and
			// starts with no pairs.
			ChaseBelnonoMCControl runnerControl = Add<ChaseBelnonoMCControl>(control,
				"mo_HurtMaterial", hurt,
				"_particleDictionaryPrefab", Particles(Child(prefabs, "RunnerParticles")));
			// The start state is assigned directly after Add, rather than through the field list.
			runnerControl.mo_StartState = start;

			// The manager receives the runner prefabs, the runner control and a human controller.
			// It also gets empty arrays, not null, for the skip, victory, lose and end-game
			// objects and for the victory tweens.
			ChaseBelnonoGameManager manager = Add<ChaseBelnonoGameManager>(new GameObject("GameManager"),
				"_chaseBelnonoMCPrefabs", runners,
				"mo_ChaseBelnonoMCControlPrefab", runnerControl,
				"mo_ChaseBelnonoMCControllerPrefab", Child(prefabs, "ChaseBelnonoMCController").AddComponent<ChaseBelnonoMCController_Human>(),
				"mto_SkipTransitionGameObjects", new GameObject[0],
				"mto_VictoryGameObjects", new GameObject[0],
				"mto_LoseGameObjects", new GameObject[0],
				"mto_EndGameGameObjects", new GameObject[0],
				"mto_VictoryUITweens", new ChaseBelnonoGameManager.UITweenInfo[0]);
			manager.BelnonoControl = belnonoControl;
		}

		/// <summary>
		/// A runner (one per character): its body falls on the floor of the track (its origin is at
		/// its feet), its colliders (standing, sliding, their triggers and the coin magnet) forward to
		/// it.
		/// </summary>
		static ChaseBelnonoMC Runner(GameObject root, Animator model, GameObject shadow, SoundBank sounds, SoundBank voice)
		{
			// Every runner gets a Rigidbody with mass 3.
			root.AddComponent<Rigidbody>().mass = 3f;
			// The obstacles' Hit senders in ChaseTrack send ke_Hit of ChaseBelnonoMCEventList.
			// This receiver carries a list of the same type on the runner's root.
			Add<Sellaria_EventReceiver>(root, "mo_EventList", root.AddComponent<ChaseBelnonoMCEventList>());
			ChaseBelnonoMC runner = root.AddComponent<ChaseBelnonoMC>();
			// Collider returns the Sellaria_Collider, so the sphere is fetched from the same
			// child. Neither the capsule branch nor the box branch applies to a sphere, so its
			// size is set here: a radius of 4 around a point 1 above the feet.
			SphereCollider magnet = Collider<SphereCollider>(runner, "Magnet", true).GetComponent<SphereCollider>();
			magnet.radius = 4f;
			magnet.center = new Vector3(0f, 1f, 0f);
			// On the object layer, which the game keeps from meeting itself and the floor: of the track's
			// triggers only the coins and power-ups (default layer) meet it, and only coins are pulled.
			magnet.gameObject.layer = ChaseTrack.ObjectLayer;
			// With fills the runner that already exists. The magnet's Sellaria_Collider is fetched
			// from the sphere's object, because only the sphere itself was kept in a variable.
			return Inspector.With(runner,
				"mo_ModelAndAnimatorPrefab", model,
				"msz_ShadowSnapPointTransformName", "ShadowSnap",
				"msz_EndGameShadowSnapPointTransformName", "EndGameShadowSnap",
				"mo_ShadowPrefab", shadow,
				"mo_LowresShadowPrefab", shadow,
				"mo_SoundBankPrefab", sounds,
				"mo_VOSoundBankPrefab", voice,
				"mo_RunSample", Child(root, "RunSound").AddComponent<AudioSample>(),
				"mo_ParticleSnapPoints", Snaps(root),
				"mo_ColliderNormal", Collider<CapsuleCollider>(runner, "Standing", false),
				"mo_ColliderNormalTrigger", Collider<CapsuleCollider>(runner, "StandingTrigger", true),
				"mo_ColliderSlide", Collider<BoxCollider>(runner, "Sliding", false),
				"mo_ColliderSlideTrigger", Collider<BoxCollider>(runner, "SlidingTrigger", true),
				"mo_ColliderVacuumTrigger", magnet.GetComponent<Sellaria_Collider>());
		}

		/// <summary>
		/// Standing: a capsule from the feet (the runner's origin) up 1.8; sliding: a box 0.8 high.
		/// </summary>
		static Sellaria_Collider Collider<T>(ChaseBelnonoMC owner, string name, bool trigger) where T : Collider
		{
			// Each collider gets its own named child of the runner.
			GameObject go = Child(owner.gameObject, name);
			T collider = go.AddComponent<T>();
			collider.isTrigger = trigger;
			// The as-casts size only capsules and boxes. Any other collider type keeps its
			// defaults, as the magnet sphere does until Runner sets it.
			CapsuleCollider capsule = collider as CapsuleCollider;
			if (capsule != null)
			{
				capsule.radius = 0.4f;
				// A centre of 0.9, half the height, puts the capsule's bottom at the feet and its
				// top at 1.8. ChaseTrack's Bar sits at 1.7 and is 1 high, so it spans 1.2 to 2.2
				// and overlaps a standing runner.
				capsule.height = 1.8f;
				capsule.center = new Vector3(0f, 0.9f, 0f);
			}
			BoxCollider box = collider as BoxCollider;
			if (box != null)
			{
				// A centre of 0.4 puts the box at 0 to 0.8. That passes under the Bar's 1.2, but
				// not under the Hurdle, which spans 0 to 1.0 at height 0.5.
				box.size = new Vector3(0.8f, 0.8f, 1.2f);
				box.center = new Vector3(0f, 0.4f, 0f);
			}
			// Forwarding is switched on, so that hits on these child colliders reach the runner
			// given as owner.
			return Add<Sellaria_Collider>(go, "mo_owner", owner, "mb_ForwardEventsToOwner", true);
		}

		static TransformDictionary Snaps(GameObject parent)
		{
			// Both the runners and Belnono get an empty ParticleSnaps dictionary on a child of
			// their own.
			return Add<TransformDictionary>(Child(parent, "ParticleSnaps"), "_editorDictionary", new TransformDictionary.Pair[0]);
		}

		static ParticlePrefabDictionary Particles(GameObject go)
		{
			// The particle dictionary is added to the object passed in and starts with no pairs.
			return Add<ParticlePrefabDictionary>(go, "_editorDictionary", new ParticlePrefabDictionary.Pair[0]);
		}

		/// <summary>
		/// Belnono: his body on the floor, the seat the runner rides in and the zone a tap on him
		/// lands in.
		/// </summary>
		static Belnono Belnono(GameObject prefabs, GameObject shadow)
		{
			GameObject root = new GameObject("Belnono");
			root.AddComponent<Rigidbody>();
			BoxCollider body = root.AddComponent<BoxCollider>();
			// A centre of 0.5 with a height of 1 puts his body box from the floor up to 1.
			body.center = new Vector3(0f, 0.5f, 0f);
			body.size = new Vector3(0.8f, 1f, 1.4f);
			Animator animator = root.AddComponent<Animator>();
			Add<Sellaria_EventReceiver>(root, "mo_EventList", root.AddComponent<BelnonoEventList>());
			GameObject tapZone = Child(root, "TapZone");
			BoxCollider zone = tapZone.AddComponent<BoxCollider>();
			zone.isTrigger = true;
			zone.center = new Vector3(0f, 1f, 0f);
			// The tap zone is a 3-unit cube centred 1 up, so it spans -0.5 to 2.5 in height and is
			// far larger than his body.
			zone.size = new Vector3(3f, 3f, 3f);
			// This InputControl is fetched back by GetComponent for mo_TapZone below.
			Add<InputControl>(tapZone, "mte_ActiveControlModes", new InputControl.eControlMode[0]);
			Renderer renderer = Child(root, "Body").AddComponent<MeshRenderer>();
			// Highlighted is a separate material made from the Body renderer's material.
			Material highlighted = new Material(renderer.material);
			highlighted.name = "Highlighted";
			GameObject grabButton = Child(root, "GrabButton");
			// The grab button starts inactive.
			grabButton.SetActive(false);
			return Add<Belnono>(root,
				"mo_Collider", body,
				"mo_Animator", animator,
				"mo_CharacterSnapPosition", Child(root, "Seat", 0f, 0.9f, 0f).transform,
				"mo_BelnonoSoundBankPrefab", ChaseTrack.Sounds(Child(prefabs, "BelnonoSounds"), "Squeel", "LandReaction", "SpeedBoost"),
				"mo_RunSample", Child(root, "RunSound").AddComponent<AudioSample>(),
				"mo_TiredParticles", Child(root, "TiredParticles"),
				"mo_ShadowPrefab", shadow,
				"mo_LowresShadowPrefab", shadow,
				"mo_ShadowAnchorPoint", Child(root, "ShadowAnchor").transform,
				"mo_TapZone", tapZone.GetComponent<InputControl>(),
				"mo_ParticleSnapPoints", Snaps(root),
				"_grabButton", grabButton,
				"_hightlightedMaterial", highlighted,
				"_cachedRenderer", renderer);
		}

		static BelnonoControl BelnonoControl(Belnono belnono)
		{
			GameObject root = new GameObject("BelnonoControl");
			// Six state components sit on the control object, and only Start is kept for
			// mo_StartState.
			State start = root.AddComponent<BelnonoState_Start>();
			root.AddComponent<BelnonoState_Run>();
			root.AddComponent<BelnonoState_Idle>();
			root.AddComponent<BelnonoState_HitObstacle>();
			root.AddComponent<BelnonoState_DodgeObstacle>();
			root.AddComponent<BelnonoState_End>();
			// Here the particle dictionary is on the control's own root, not under Prefabs.
			BelnonoControl control = Add<BelnonoControl>(root, "_particleDictionary", Particles(root));
			// The controlled Belnono and the start state are assigned after Add, as plain fields.
			control.mo_ControlledObject = belnono;
			control.mo_StartState = start;
			// The Animation child gets an empty clip named Run and a Sellaria_AnimationLegacy on
			// the same object.
			Animation animation = Child(root, "Animation").AddComponent<Animation>();
			animation.AddClip(new AnimationClip(), "Run");
			animation.gameObject.AddComponent<Sellaria_AnimationLegacy>();
			return control;
		}

		/// <summary>
		/// The camera rig: the view rides behind the runner once the game manager hands the runner
		/// to it; the named camera setups are empty.
		/// </summary>
		static void CameraManager()
		{
			GameObject root = new GameObject("CameraManager");
			// The view hangs under this Target, which carries the AttachToTransform handed to the
			// manager as _targetTransform.
			GameObject target = Child(root, "Target");
			target.AddComponent<AttachToTransform>();
			// The camera sits 2.2 up and 5 behind the target. A positive 10-degree turn about x
			// tilts it down toward the runner.
			GameObject view = Child(target, "MainCamera", 0f, 2.2f, -5f);
			// The MainCamera tag is what Unity's Camera.main looks up.
			view.tag = "MainCamera";
			view.transform.localRotation = Quaternion.Euler(10f, 0f, 0f);
			view.AddComponent<Camera>();
			List<BaseCamera> cameras = new List<BaseCamera>();
			// Each setup is a child named after its camera, and that same name is stored as its
			// CameraName.
			foreach (string name in new[] { "Normal", "Riding", "RidingOutRight", "EndGameWin", "EndGameFail" })
			{
				BaseCamera setup = Child(root, name).AddComponent<BaseCamera>();
				setup.CameraName = name;
				cameras.Add(setup);
			}
			Add<ChaseBelnonoCameraManager>(root, "_targetTransform", target.GetComponent<AttachToTransform>(), "_baseCameras", cameras);
		}

		static void UI()
		{
			GameObject root = new GameObject("UI");
			// StartWindow "HUD" matches the name of the child that HUD creates.
			CA_UIManager ui = root.AddComponent<CA_UIManager>();
			ui.StartWindow = "HUD";
			// HUD and the others are called inside this line, after CA_UIManager has been added,
			// which PauseMenu needs. The list order is HUD, pause menu, tally screen and end-game
			// window.
			Inspector.Set(ui, "_windowList", new List<global::UIWindow> { HUD(root), PauseMenu(root), TallyScreen(root), Add<CA_EndGameCutSceneLike>(Child(root, "EndGameCutSceneLike")) });
		}

		static CA_GameHUD HUD(GameObject ui)
		{
			GameObject root = Child(ui, "HUD");
			GameObject indicator = Child(root, "RideIndicator");
			UIRideIndicator rideIndicator = indicator.AddComponent<UIRideIndicator>();
			rideIndicator.Needle = Child(indicator, "Needle").transform;
			// There is one indicator per CollectableType below Count, and each is a child named
			// after its type.
			GameObject[] powerups = new GameObject[(int)CollectableType.Count];
			for (int i = 0; i < powerups.Length; i++)
			{
				powerups[i] = Child(root, ((CollectableType)i).ToString());
			}
			return Add<CA_GameHUD>(root,
				"_coinsLabel", Label(root, "Coins"),
				"_highScoreLabel", Label(root, "HighScore"),
				"_highScoreTitleLabel", Label(root, "HighScoreTitle"),
				"_scoreLabel", Label(root, "Score"),
				"_saveLabel", Label(root, "Saves"),
				"_pounceButton", Child(root, "PounceButton"),
				"_leanLeftButton", Child(root, "LeanLeft"),
				"_leanRightButton", Child(root, "LeanRight"),
				"_rideIndicator", rideIndicator,
				"_PowerUpIndicators", powerups,
				"_rideTimerSlider", Child(root, "RideTimer").AddComponent<UISlider>(),
				"_gameTimerSlider", Child(root, "Clock").AddComponent<UISlider>(),
				"_ridingScoreParticles", Effect(root, "RidingScore"),
				"_scoreTween", Tween(root, "ScoreTween"),
				"_coinTween", Tween(root, "CoinTween"),
				"_clockTween", Tween(root, "ClockTween"),
				"_rideTimerTween", Tween(root, "RideTimerTween"),
				"_goodJobLabel", Child(root, "GoodJob"),
				"_pauseButton", Child(root, "PauseButton"));
		}

		static CA_PauseMenu PauseMenu(GameObject ui)
		{
			GameObject root = Child(ui, "PauseMenu");
			CA_PauseMenu menu = root.AddComponent<CA_PauseMenu>();
			// The menu points back at the CA_UIManager that UI added before building its windows.
			menu.GameUI = ui.GetComponent<CA_UIManager>();
			// Interstitial names its child from the zone, here giving InterstitialMidGame.
			menu.BurstlyMidGameInterstitial = Interstitial(root, BurstlyIds.ZoneIdTypes.MidGame);
			menu.LevelSelectButton = Child(root, "LevelSelectButton");
			return menu;
		}

		static CA_TallyScreen TallyScreen(GameObject ui)
		{
			GameObject root = Child(ui, "TallyScreen");
			GameObject score = Child(root, "ScorePanel");
			GameObject levelUp = Child(root, "LevelUpPanel");
			GameObject promoter = Child(root, "PromoterInterstitial");
			// The promoter is set to the interstitial type and is fetched again below by
			// GetComponent.
			Add<ELVOFENPromoterInterstitial>(promoter).Type = ELVOFENPromoterBinding.AdType.Interstitial;
			List<UISprite> stars = new List<UISprite>(), grayed = new List<UISprite>();
			List<UITweener> starTweens = new List<UITweener>();
			List<ParticleSystem> starEffects = new List<ParticleSystem>();
			List<UILabel> unlockTexts = new List<UILabel>();
			List<UISprite> unlockIcons = new List<UISprite>();
			// Each pass, for i from 1 to 3, builds StarN and UnlockN. The six lists therefore stay
			// parallel, with index i-1 belonging to star i.
			for (int i = 1; i <= 3; i++)
			{
				GameObject star = Child(score, "Star" + i);
				stars.Add(star.AddComponent<UISprite>());
				grayed.Add(Child(star, "Grayed").AddComponent<UISprite>());
				starTweens.Add(Tween(star, "Pop"));
				starEffects.Add(Effect(star, "Sparkle"));
				GameObject unlock = Child(levelUp, "Unlock" + i);
				unlockTexts.Add(unlock.AddComponent<UILabel>());
				unlockIcons.Add(Child(unlock, "Icon").AddComponent<UISprite>());
			}
			// The XP bar object holds its slider, its Appear tween and its Sparkle effect.
			GameObject xpBar = Child(root, "XPBar");
			return Add<CA_TallyScreen>(root,
				"_burstlyPostGameInterstitial", Interstitial(root, BurstlyIds.ZoneIdTypes.PostGame),
				"_elvofenPromoterPostGameInterstitial", promoter.GetComponent<ELVOFENPromoterInterstitial>(),
				"_nextLevelButton", Child(root, "NextLevel"),
				"_scorePanel", score,
				"_levelUpPanel", levelUp,
				"_difficultyBonusLabel", Label(score, "DifficultyBonus"),
				"_coinsLabel", Label(score, "Coins"),
				"_timeBonusLabel", Label(score, "TimeBonus"),
				"_totalScoreLabel", Label(score, "TotalScore"),
				"_highScoreLabel", Label(score, "HighScore"),
				"_highScoreParticleSystem", Effect(score, "HighScoreEffect"),
				"_xpBarObject", xpBar,
				"_xpBarTween", Tween(xpBar, "Appear"),
				"_xpBarSlider", xpBar.AddComponent<UISlider>(),
				"_xpSparkleParticle", Effect(xpBar, "Sparkle"),
				"_stageLabel", Label(root, "Stage"),
				"_levelLabel", Label(root, "Level"),
				"_levelUpParticle", Effect(root, "LevelUpEffect"),
				"_flipToLevelUpButton", Child(root, "FlipButton").AddComponent<UIButton>(),
				"_unlockTextLabels", unlockTexts,
				"_unlockIconSprites", unlockIcons,
				"_replayButton", Child(root, "ReplayButton").AddComponent<UIButton>(),
				"_shareButton", Child(root, "ShareButton").AddComponent<UIButton>(),
				"_nextButton", Child(root, "NextButton").AddComponent<UIButton>(),
				"_stars", stars,
				"_starsGrayed", grayed,
				"_starsTweener", starTweens,
				"_starsParticle", starEffects,
				"_winLabel", Label(root, "Win"),
				"_failLabel", Label(root, "Fail"),
				"_homeIcon", Child(root, "HomeIcon"),
				"_levelSelectIcon", Child(root, "LevelSelectIcon"));
		}

		static BurstlyInterstitial Interstitial(GameObject parent, BurstlyIds.ZoneIdTypes zone)
		{
			BurstlyInterstitial ad = Child(parent, "Interstitial" + zone).AddComponent<BurstlyInterstitial>();
			ad.Zone = zone;
			return ad;
		}

		static UILabel Label(GameObject parent, string name)
		{
			return Child(parent, name).AddComponent<UILabel>();
		}

		static ParticleSystem Effect(GameObject parent, string name)
		{
			ParticleSystem effect = Child(parent, name).AddComponent<ParticleSystem>();
			// Effects are created with playOnAwake off, so they do not start with the scene.
			effect.playOnAwake = false;
			return effect;
		}

		static UITweener Tween(GameObject parent, string name)
		{
			TweenPosition tween = Child(parent, name).AddComponent<TweenPosition>();
			// Every tween is a TweenPosition that starts disabled.
			tween.enabled = false;
			return tween;
		}

		/// <summary>
		/// The optional x, y and z place the child relative to its parent, as the Seat and
		/// MainCamera calls do.
		/// </summary>
		static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f)
		{
			return Inspector.Child(parent, name, x, y, z);
		}

		/// <summary>
		/// fields alternate between a field name and its value, for example "mo_owner", owner.
		/// </summary>
		static T Add<T>(GameObject go, params object[] fields) where T : Component
		{
			return Inspector.Add<T>(go, fields);
		}
	}
}
