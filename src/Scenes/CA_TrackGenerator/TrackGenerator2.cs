/*
 * Builds the difficulty-2 track generator, which starts from a plain Start block.
 */
using UnityEngine;

namespace Scenes.CA_TrackGenerator
{
	public static class TrackGenerator2
	{
		public static Object Build()
		{
			return ChaseTrack.Generator(2);
		}
	}
}
