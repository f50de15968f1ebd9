using UnityEngine;

namespace Scenes.ATP
{
	/// <summary>
	/// A stack of books: only its books are placed in the level.
	/// </summary>
	public static class Obstacle_BookStack
	{
		public static Object Build()
		{
			GameObject go = new GameObject("Obstacle_BookStack");
			BookStackObstacle stack = go.AddComponent<BookStackObstacle>();
			stack.Type = Obstacle.ObstacleTypeMask.BookStack;
			stack.BookObstaclePrefabs.Add(Resources.Load<Obstacle>("ATP/Obstacle_Book"));
			return go;
		}
	}
}
