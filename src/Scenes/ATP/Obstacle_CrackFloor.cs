using UnityEngine;

namespace Scenes.ATP
{
	/// <summary>
	/// A creaking floor strip: walking over it is heard.
	/// </summary>
	public static class Obstacle_CrackFloor
	{
		public static Object Build()
		{
			return Parts.Obstacle<CrackFloorObstacle>("Obstacle_CrackFloor", Obstacle.ObstacleTypeMask.CrackFloor, new Vector3(2, 0.2f, 2), true).gameObject;
		}
	}
}
