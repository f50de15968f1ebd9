/*
 * Builds the difficulty-10 track generator, which starts from a plain Start block.
 */
using UnityEngine;

namespace Scenes.CA_TrackGenerator
{
	public static class TrackGenerator10
	{
		public static Object Build()
		{
			return ChaseTrack.Generator(10);
		}
	}
}
