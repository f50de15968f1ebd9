/*
 * Builds the difficulty-4 track generator, which starts from a plain Start block.
 */
using UnityEngine;

namespace Scenes.CA_TrackGenerator
{
	public static class TrackGenerator4
	{
		public static Object Build()
		{
			return ChaseTrack.Generator(4);
		}
	}
}
