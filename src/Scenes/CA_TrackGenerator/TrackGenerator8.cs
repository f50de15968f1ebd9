/*
 * Builds the difficulty-8 track generator, which starts from a plain Start block.
 */
using UnityEngine;

namespace Scenes.CA_TrackGenerator
{
	public static class TrackGenerator8
	{
		public static Object Build()
		{
			return ChaseTrack.Generator(8);
		}
	}
}
