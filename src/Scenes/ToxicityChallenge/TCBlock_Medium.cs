using UnityEngine;

namespace Scenes.ToxicityChallenge
{
	/// <summary>
	/// A block of the medium path (after a big or a medium one): the floor under lanes 2 to 4,
	/// urchins on lanes 2 and 4.
	/// </summary>
	public static class TCBlock_Medium
	{
		public static Object Build()
		{
			return TCBlock.Make("TCBlock_Medium", 3,
				(int)(PathEnvironment_Toxicity.BigPath | PathEnvironment_Toxicity.MediumPath),
				(int)PathEnvironment_Toxicity.MediumPath,
				2, 4);
		}
	}
}
