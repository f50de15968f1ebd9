using UnityEngine;

namespace Scenes.ATP
{
	/// <summary>
	/// A spinning chair; its in-range effect marks the player as twice as audible near it.
	/// </summary>
	public static class Obstacle_SpinningChair
	{
		public static Object Build()
		{
			SpinningChairObstacle chair = Parts.Obstacle<SpinningChairObstacle>("Obstacle_SpinningChair", Obstacle.ObstacleTypeMask.SpinningChair, new Vector3(1, 1, 1), false);
			ParticleSystem fx = Parts.Child(chair.gameObject, "InRangeFX", Vector3.zero).AddComponent<ParticleSystem>();
			fx.playOnAwake = false;
			chair.InRangeFX = fx;
			return chair.gameObject;
		}
	}
}
