/*
 * Builds the difficulty-3 track generator, which starts from a plain Start block.
 */
using UnityEngine;

namespace Scenes.CA_TrackGenerator
{
	public static class TrackGenerator3
	{
		public static Object Build()
		{
			return ChaseTrack.Generator(3);
		}
	}
}
