using UnityEngine;

namespace Scenes.CA_Blocks
{
	/// <summary>
	/// A hurdle to jump, then coins.
	/// </summary>
	public static class Run_Hurdle
	{
		public static Object Build()
		{
			return ChaseTrack.Coins(ChaseTrack.Hurdle(ChaseTrack.Block("Run_Hurdle", 20f), 6f), 12f, 16f).gameObject;
		}
	}
}
