using UnityEngine;

namespace Scenes.ToxicityChallenge
{
	/// <summary>
	/// A block of the big path: the floor under all five lanes, urchins on lanes 2 and 4.
	/// </summary>
	public static class TCBlock_Big
	{
		public static Object Build()
		{
			return TCBlock.Make("TCBlock_Big", 5,
				(int)PathEnvironment_Toxicity.BigPath,
				(int)PathEnvironment_Toxicity.BigPath,
				2, 4);
		}
	}
}
