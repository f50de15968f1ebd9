using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The pieces of the chase's track (blank art): blocks of floor along +z with the spline the
	/// runners follow, and what stands on them (coins, power-ups, obstacles, tutorial zones). The
	/// generator of each stage lists the blocks it may choose, its starting and its ending blocks.
	/// </summary>
	public static class ChaseTrack
	{
		public const int ObjectLayer = 8;
		public const int EnvironmentLayer = 9;
		public const float Width = 6f;

		/// <summary>
		/// The blocks every stage chooses from, loaded by path; the tutorial goes on with them too.
		/// </summary>
		public static readonly string[] BlockPaths = { "CA_Blocks/Run_Coins", "CA_Blocks/Run_Hurdle", "CA_Blocks/Run_Bar", "CA_Blocks/Run_Bonus" };

		static readonly int[] AllLevels = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

		public static Object Generator(int difficulty)
		{
			GameObject root = new GameObject("TrackGenerator" + difficulty);
			List<PathComponent> start = difficulty == 0
				? new List<PathComponent> { Block("Tutorial_Start", 80f), Tutorial(Hurdle(Block("Tutorial_Jump", 20f), 5f), "TutorialJump"),
					Tutorial(Bar(Block("Tutorial_Slide", 20f), 5f), "TutorialSlide"), Tutorial(Block("Tutorial_Catch", 20f), "TutorialCatch") }
				: new List<PathComponent> { Block("Start", 80f) };
			Inspector.Add<TrackGenerator>(root,
				"mto_PathComponentPaths", new List<string>(BlockPaths),
				"mto_StartingBlockPrefab", start,
				"mto_EndingBlockPrefab", new List<PathComponent> { Block("End", 60f) });
			return root;
		}

		/// <summary>
		/// A straight block of floor, its in point at the origin and its out point length ahead.
		/// </summary>
		public static PathComponent Block(string name, float length)
		{
			GameObject root = new GameObject(name);
			BoxCollider floor = Inspector.Child(root, "Floor").AddComponent<BoxCollider>();
			floor.gameObject.layer = EnvironmentLayer;
			floor.center = new Vector3(0f, -0.5f, length / 2f);
			floor.size = new Vector3(Width, 1f, length);
			Inspector.Add<SplineFrom3DPoint>(Inspector.Child(root, "Spline"),
				"CurvePoint", new Vector3[] { Vector3.zero, new Vector3(0f, 0f, length) },
				"SplineTypeMask", (int)SplineType.eMainCharacter);
			PathComponent block = Inspector.Add<PathComponent>(root, "_levels", new List<int>(AllLevels));
			block.PathInInfo = new PathInOutInfo();
			block.PathOutInfo = new PathInOutInfo();
			block.PathOutInfo.LocalPosition = new Vector3(0f, 0f, length);
			return block;
		}

		/// <summary>
		/// Coins along the middle of the block, spawned from the coin pool.
		/// </summary>
		public static PathComponent Coins(PathComponent block, params float[] z)
		{
			SimpleObjectSpawnable coin = Coin();
			foreach (float at in z)
			{
				Inspector.Add<SimpleObjectSpawner>(Inspector.Child(block.gameObject, "CoinSpawner", 0f, 0.5f, at), "mo_Prefab", coin);
			}
			return block;
		}

		/// <summary>
		/// A low obstacle across the track: jump over it.
		/// </summary>
		public static PathComponent Hurdle(PathComponent block, float z)
		{
			Obstacle(block, "Hurdle", z, 0.5f);
			return block;
		}

		/// <summary>
		/// A high obstacle across the track, above the sliding character: slide under it.
		/// </summary>
		public static PathComponent Bar(PathComponent block, float z)
		{
			Obstacle(block, "Bar", z, 1.7f);
			return block;
		}

		/// <summary>
		/// One power-up of the six, chosen when the block is placed.
		/// </summary>
		public static PathComponent Bonus(PathComponent block, float z)
		{
			GameObject spawner = Inspector.Child(block.gameObject, "PowerupSpawner", 0f, 0.5f, z);
			List<CollectableSpawner> spawners = new List<CollectableSpawner>();
			spawners.Add(Powerup<PowerupCapMagnet>(spawner, CollectableType.Magnet));
			spawners.Add(Powerup<PowerupInvulnerability>(spawner, CollectableType.Invulnerability));
			spawners.Add(Powerup<PowerupBigCap>(spawner, CollectableType.BigCoin));
			spawners.Add(Powerup<PowerupTimeBonus>(spawner, CollectableType.TimeBonus));
			spawners.Add(Powerup<PowerupCapMultiplier>(spawner, CollectableType.CoinMultiplier));
			spawners.Add(Powerup<PowerupSpeedBoost>(spawner, CollectableType.SpeedBoost));
			Inspector.Add<MultiCollectableSpawner>(spawner, "_collectableSpawners", spawners);
			return block;
		}

		/// <summary>
		/// A zone at the start of the block that opens the tutorial window of that name.
		/// </summary>
		public static PathComponent Tutorial(PathComponent block, string window)
		{
			GameObject zone = Inspector.Child(block.gameObject, "Zone", 0f, 1f, 2f);
			zone.layer = ObjectLayer;
			BoxCollider box = zone.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(Width, 2f, 1f);
			Inspector.Add<CA_TutorialEvent>(zone, "StateName", window);
			return block;
		}

		static void Obstacle(PathComponent block, string name, float z, float height)
		{
			GameObject obstacle = Inspector.Child(block.gameObject, name, 0f, height, z);
			obstacle.layer = ObjectLayer;
			BoxCollider box = obstacle.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(Width, 1f, 1f);
			Inspector.Add<SimpleObjectSpawnable>(obstacle, "OwnItemType", ItemType.Obstacle);
			obstacle.AddComponent<Sellaria_EventSenderTriggerZone>();
			GameObject sender = Inspector.Child(obstacle, "Hit");
			Inspector.Add<Sellaria_EventSender>(sender,
				"mi_EventToSend", (int)ChaseBelnonoMCEventList.eEvents.ke_Hit,
				"mo_EventList", sender.AddComponent<ChaseBelnonoMCEventList>());
		}

		static SimpleObjectSpawnable Coin()
		{
			SimpleObjectSpawnable spawnable = CollectableRoot<Coin>("Coin", ItemType.Coin);
			Coin coin = spawnable.GetComponent<Coin>();
			coin.SoundBank = Sounds(spawnable.gameObject, "pickup");
			coin.ShadowTransform = Inspector.Child(spawnable.gameObject, "Shadow").transform;
			return spawnable;
		}

		static CollectableSpawner Powerup<T>(GameObject parent, CollectableType type) where T : Collectable
		{
			SimpleObjectSpawnable spawnable = CollectableRoot<T>(typeof(T).Name, ItemType.Powerup);
			CollectableSpawner spawner = Inspector.Add<CollectableSpawner>(Inspector.Child(parent, type.ToString()), "mo_Prefab", spawnable);
			spawner.CollectableSpawnerType = type;
			return spawner;
		}

		/// <summary>
		/// A pickup's root: what the spawner places, and the collectable T; its Model is the part the
		/// runner touches (it tells whose it is), which goes away once collected.
		/// </summary>
		static SimpleObjectSpawnable CollectableRoot<T>(string name, ItemType item) where T : Collectable
		{
			GameObject root = new GameObject(name);
			SimpleObjectSpawnable spawnable = Inspector.Add<SimpleObjectSpawnable>(root, "OwnItemType", item);
			GameObject model = Inspector.Child(root, "Model");
			SphereCollider sphere = model.AddComponent<SphereCollider>();
			sphere.isTrigger = true;
			sphere.radius = 0.5f;
			T collectable = Inspector.Add<T>(root,
				"_objectsToDeactivateOnCollect", new GameObject[] { model },
				"_objectsToActivateOnCollect", new GameObject[0],
				"_renderers", new List<Renderer>(),
				"_colliders", new List<Collider>());
			Inspector.Add<Sellaria_Collider>(model, "mo_owner", collectable);
			return spawnable;
		}

		/// <summary>
		/// A sound bank with the named groups (blank sounds).
		/// </summary>
		public static SoundBank Sounds(GameObject go, params string[] groups)
		{
			go.AddComponent<AudioSource>();
			SoundBank.SoundGroup[] soundGroups = new SoundBank.SoundGroup[groups.Length];
			for (int i = 0; i < groups.Length; i++)
			{
				soundGroups[i] = new SoundBank.SoundGroup { _name = groups[i], _sounds = new AudioClip[0], _path = string.Empty };
			}
			return Inspector.Add<SoundBank>(go, "_soundGroups", soundGroups);
		}
	}
}
