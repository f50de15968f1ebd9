using UnityEngine;

namespace Scenes.ATP
{
	/// <summary>
	/// A library floor piece: three desks, creaking boards on the way, a chair beside it.
	/// </summary>
	public static class Floor_Library_02
	{
		public static Object Build()
		{
			GameObject piece = Parts.Piece("Floor_Library_02", Parts.FloorLength, true, 5, 16, 27);
			Parts.ObstacleZone(piece, 11, 4, Obstacle.ObstacleTypeMask.CrackFloor);
			Parts.ObstacleSlot(piece, 33, -2, Obstacle.ObstacleTypeMask.SpinningChair);
			return piece;
		}
	}
}
