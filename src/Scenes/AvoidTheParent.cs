using System.Collections.Generic;
using UnityEngine;
using Scenes.ATP;

namespace Scenes
{
	/// <summary>
	/// The Avoid The Parent level: the game manager that generates the library from the floor and
	/// wall generators, the player's character, the librarian, the following camera, the touch hub
	/// and the HUD's suspicion meter, timer and buttons.
	/// </summary>
	public static class AvoidTheParent
	{
		static TrackGenerator Generator(string name, int preloadCount, params string[] paths)
		{
			TrackGenerator generator = new GameObject(name).AddComponent<TrackGenerator>();
			Inspector.Set(generator, "mto_PathComponentPaths", new List<string>(paths));
			Inspector.Set(generator, "mi_InitialBlockToSpawnCount", 0);
			Inspector.Set(generator, "mi_PrefabsPreloadCount", preloadCount);
			return generator;
		}

		public static void Build()
		{
			new GameObject("InputController").AddComponent<InputController>().mte_ActiveControlModes = new[] { InputControl.eControlMode.ke_Normal };
			new GameObject("PathComponentPool").AddComponent<PathComponentPool>();

			// The floors hang under their generator, whose kinematic body makes it the object every
			// floor contact reports.
			TrackGenerator floors = Generator("FloorGenerator", 2, "ATP/Floor_Library_01", "ATP/Floor_Library_02");
			floors.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			Inspector.Set(floors, "mto_EndingBlockPrefab", new List<PathComponent> { Resources.Load<PathComponent>("ATP/Floor_Library_End") });
			TrackGenerator walls = Generator("BackGroundGenerator", 1, "ATP/Background_Library_01");
			walls.IsTheSingleton = false;

			ATPGameManager manager = new GameObject("ATPGameManager").AddComponent<ATPGameManager>();
			manager.FloorGenerator = floors;
			manager.BackGroundGenerator = walls;
			manager.ObstaclesObject = new GameObject("Obstacles");
			manager.StudentsObject = new GameObject("Students");
			manager.StudentPrefabs.Add((GameObject)Resources.Load("ATP/Student_01"));
			manager.ObstaclePrefabs.Add(Resources.Load<Obstacle>("ATP/Obstacle_BookStack"));
			manager.ObstaclePrefabs.Add(Resources.Load<Obstacle>("ATP/Obstacle_SpinningChair"));
			manager.ObstaclePrefabs.Add(Resources.Load<Obstacle>("ATP/Obstacle_CrackFloor"));

			// The character stands on the floor at the start of the first piece.
			GameObject body = new GameObject("MainCharacter");
			body.transform.position = new Vector3(2, 1, 0);
			ATPMainCharacter character = body.AddComponent<ATPMainCharacter>();
			body.AddComponent<Rigidbody>();
			character.Collider = body.AddComponent<CapsuleCollider>();
			Sellaria_Collider forward = body.AddComponent<Sellaria_Collider>();
			forward.mo_owner = character;
			forward.mb_ForwardEventsToOwner = true;
			character.MainCharacterAnimator = body.AddComponent<Animator>();
			character.GameManager = manager;
			manager.MainCharacter = character;

			// The states sit on a child, away from the collision messages (Jump has its own
			// OnCollisionEnter, fed through the character's event).
			GameObject controlObject = Parts.Child(body, "Control", Vector3.zero);
			ATPMainCharacterControl control = controlObject.AddComponent<ATPMainCharacterControl>();
			control.ControlledObject = character;
			control.mo_StartState = controlObject.AddComponent<ATPMainCharacterState_Idle>();
			controlObject.AddComponent<ATPMainCharacterState_Walk>();
			controlObject.AddComponent<ATPMainCharacterState_Jump>().JumpCurve = new AnimationCurve(new Keyframe(0, 0, 4, 4), new Keyframe(0.5f, 1, 0, 0), new Keyframe(1, 0, -4, -4));
			controlObject.AddComponent<ATPMainCharacterState_Caught>();
			character.Control = control;
			body.AddComponent<ATPMainCharacterController_Human>().Control = control;
			ATPMainCharacterController_AIAssist assist = body.AddComponent<ATPMainCharacterController_AIAssist>();
			assist.Control = control;
			assist.GameManager = manager;

			// The librarian flies (no gravity) 8 units behind the lane: thrown-out suspects are
			// taken at Forward x 8 from here.
			GameObject librarianObject = new GameObject("Librarian");
			librarianObject.transform.position = new Vector3(0, 0, 8);
			ATPLibrarian librarian = librarianObject.AddComponent<ATPLibrarian>();
			librarianObject.AddComponent<Rigidbody>().useGravity = false;
			ATPLibrarianControl librarianControl = librarianObject.AddComponent<ATPLibrarianControl>();
			librarianControl.ControlledObject = librarian;
			librarianControl.mo_StartState = librarianObject.AddComponent<ATPLibrarianState_Search>();
			librarianObject.AddComponent<ATPLibrarianState_ThrowOut>();
			librarian.Control = librarianControl;
			librarian.GameManager = manager;
			manager.Librarian = librarian;

			GameObject cameraObject = new GameObject("Main Camera");
			cameraObject.transform.position = new Vector3(4.66f, 9.63f, -10.2f);
			cameraObject.AddComponent<Camera>();
			manager.MainCamera = cameraObject.AddComponent<ATPCamera>();
			ATPCameraState_Gameplay follow = cameraObject.AddComponent<ATPCameraState_Gameplay>();
			follow.At = new Vector3(0, -0.9f, 1);
			follow.MainCharacter = control;
			manager.MainCamera.mo_StartState = follow;

			GameObject hud = new GameObject("HUD");
			hud.AddComponent<ATPHud>().GameManager = manager;
			manager.DetectometerSprite = Parts.Child(hud, "Detectometer", Vector3.zero).AddComponent<UIFilledSprite>();
			manager.TimeLabel = Parts.Child(hud, "Time", Vector3.zero).AddComponent<UILabel>();
		}
	}
}
