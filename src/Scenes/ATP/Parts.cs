using UnityEngine;

namespace Scenes.ATP
{
	/// <summary>
	/// What the Avoid The Parent builders share: a library floor piece with its markers, and an
	/// obstacle body.
	/// </summary>
	static class Parts
	{
		public const float FloorLength = 39f;

		public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = localPosition;
			return go;
		}

		/// <summary>
		/// A track piece `length` long along x for level 0 of every environment; with a Floor, it
		/// gets the ground (top at y 0) and its student slots (on the desks, z 3).
		/// </summary>
		public static GameObject Piece(string name, float length, bool floor, params float[] studentSlots)
		{
			GameObject go = new GameObject(name);
			PathComponent path = go.AddComponent<PathComponent>();
			path.PathInInfo = new PathInOutInfo();
			path.PathOutInfo = new PathInOutInfo { LocalPosition = new Vector3(length, 0, 0) };
			Inspector.Set(path, "_levels", new System.Collections.Generic.List<int> { 0 });
			if (floor)
			{
				go.AddComponent<global::Floor>();
				BoxCollider ground = Child(go, "Ground", Vector3.zero).AddComponent<BoxCollider>();
				ground.center = new Vector3(length / 2, -0.5f, 0);
				ground.size = new Vector3(length, 1, 10);
				foreach (float x in studentSlots)
					Child(go, "StudentSlot", new Vector3(x, 0, 3)).AddComponent<StudentSlot>();
			}
			return go;
		}

		public static void ObstacleSlot(GameObject piece, float x, float z, Obstacle.ObstacleTypeMask mask)
		{
			Child(piece, "ObstacleSlot", new Vector3(x, 0, z)).AddComponent<global::ObstacleSlot>().ObstacleMask = (int)mask;
		}

		public static void ObstacleZone(GameObject piece, float x, float width, Obstacle.ObstacleTypeMask mask)
		{
			GameObject zone = Child(piece, "ObstacleZone", new Vector3(x, 0, 0));
			zone.transform.localScale = new Vector3(width, 1, 1);
			zone.AddComponent<global::ObstacleZone>().ObstacleMask = (int)mask;
		}

		/// <summary>
		/// The body of an obstacle: a rigidbody and a box standing on y 0, whose physics messages go
		/// to the obstacle.
		/// </summary>
		public static T Obstacle<T>(string name, Obstacle.ObstacleTypeMask type, Vector3 size, bool trigger) where T : Obstacle
		{
			GameObject go = new GameObject(name);
			T obstacle = go.AddComponent<T>();
			obstacle.Type = type;
			obstacle.ImpactSoundPower = 0.05f;
			obstacle.FrictionSoundPower = 0.05f;
			go.AddComponent<Rigidbody>().isKinematic = trigger;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0, size.y / 2, 0);
			box.size = size;
			box.isTrigger = trigger;
			obstacle.Collider = box;
			Sellaria_Collider forward = go.AddComponent<Sellaria_Collider>();
			forward.mo_owner = obstacle;
			forward.mb_ForwardEventsToOwner = true;
			return obstacle;
		}
	}
}
