/*
 * Builds the difficulty-0 track generator, whose start runs through the tutorial blocks.
 */
using UnityEngine;

namespace Scenes.CA_TrackGenerator
{
	public static class TrackGenerator0
	{
		public static Object Build()
		{
			return ChaseTrack.Generator(0);
		}
	}
}
