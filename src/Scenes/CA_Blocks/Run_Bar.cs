using UnityEngine;

namespace Scenes.CA_Blocks
{
	/// <summary>
	/// A bar to slide under, then coins.
	/// </summary>
	public static class Run_Bar
	{
		public static Object Build()
		{
			return ChaseTrack.Coins(ChaseTrack.Bar(ChaseTrack.Block("Run_Bar", 20f), 6f), 12f, 16f).gameObject;
		}
	}
}
