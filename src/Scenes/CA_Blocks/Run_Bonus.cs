using UnityEngine;

namespace Scenes.CA_Blocks
{
	/// <summary>
	/// Coins around a power-up.
	/// </summary>
	public static class Run_Bonus
	{
		public static Object Build()
		{
			return ChaseTrack.Bonus(ChaseTrack.Coins(ChaseTrack.Block("Run_Bonus", 20f), 4f, 16f), 10f).gameObject;
		}
	}
}
