using UnityEngine;

namespace Scenes.ATP
{
	/// <summary>
	/// The last library floor piece: two desks, then the exit, whose trigger wins the level.
	/// </summary>
	public static class Floor_Library_End
	{
		public static Object Build()
		{
			GameObject piece = Parts.Piece("Floor_Library_End", Parts.FloorLength, true, 6, 18);
			GameObject exit = Parts.Child(piece, "EndLevelZone", new Vector3(30, 0, 0));
			BoxCollider zone = exit.AddComponent<BoxCollider>();
			zone.isTrigger = true;
			zone.center = new Vector3(0, 2, 0);
			zone.size = new Vector3(1, 4, 10);
			exit.AddComponent<EndLevelZone>().Owner = piece.GetComponent<global::Floor>();
			return piece;
		}
	}
}
