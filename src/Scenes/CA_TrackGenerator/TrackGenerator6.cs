/*
 * Builds the difficulty-6 track generator, which starts from a plain Start block.
 */
using UnityEngine;

namespace Scenes.CA_TrackGenerator
{
	public static class TrackGenerator6
	{
		public static Object Build()
		{
			return ChaseTrack.Generator(6);
		}
	}
}
