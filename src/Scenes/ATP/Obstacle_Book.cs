using UnityEngine;

namespace Scenes.ATP
{
	/// <summary>
	/// One book of a stack.
	/// </summary>
	public static class Obstacle_Book
	{
		public static Object Build()
		{
			return Parts.Obstacle<Obstacle>("Obstacle_Book", Obstacle.ObstacleTypeMask.BookStack, new Vector3(0.5f, 0.15f, 0.4f), false).gameObject;
		}
	}
}
