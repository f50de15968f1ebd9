/*
 * Builds the difficulty-7 track generator, which starts from a plain Start block.
 */
using UnityEngine;

namespace Scenes.CA_TrackGenerator
{
	public static class TrackGenerator7
	{
		public static Object Build()
		{
			return ChaseTrack.Generator(7);
		}
	}
}
