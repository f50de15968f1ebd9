using UnityEngine;

namespace Scenes.CA_Blocks
{
	/// <summary>
	/// A straight run with a line of coins.
	/// </summary>
	public static class Run_Coins
	{
		public static Object Build()
		{
			return ChaseTrack.Coins(ChaseTrack.Block("Run_Coins", 20f), 4f, 8f, 12f, 16f).gameObject;
		}
	}
}
