using UnityEngine;

namespace Scenes.ATP
{
	/// <summary>
	/// A library floor piece: three desks, a stack of books on the way, a chair beside it.
	/// </summary>
	public static class Floor_Library_01
	{
		public static Object Build()
		{
			GameObject piece = Parts.Piece("Floor_Library_01", Parts.FloorLength, true, 8, 20, 31);
			Parts.ObstacleSlot(piece, 14, 0, Obstacle.ObstacleTypeMask.BookStack);
			Parts.ObstacleSlot(piece, 27, -2, Obstacle.ObstacleTypeMask.SpinningChair);
			return piece;
		}
	}
}
