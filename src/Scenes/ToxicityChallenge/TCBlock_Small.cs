using UnityEngine;

namespace Scenes.ToxicityChallenge
{
	/// <summary>
	/// A block of the small path (after a medium or a small one): the floor under lane 3 alone,
	/// urchins on it.
	/// </summary>
	public static class TCBlock_Small
	{
		public static Object Build()
		{
			return TCBlock.Make("TCBlock_Small", 1,
				(int)(PathEnvironment_Toxicity.MediumPath | PathEnvironment_Toxicity.SmallPath),
				(int)PathEnvironment_Toxicity.SmallPath,
				3);
		}
	}
}
