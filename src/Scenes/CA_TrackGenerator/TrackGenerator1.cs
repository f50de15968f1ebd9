/*
 * Builds the difficulty-1 track generator, which starts from a plain Start block.
 */
using UnityEngine;

namespace Scenes.CA_TrackGenerator
{
	public static class TrackGenerator1
	{
		public static Object Build()
		{
			return ChaseTrack.Generator(1);
		}
	}
}
