/*
 * Builds the difficulty-5 track generator, which starts from a plain Start block.
 */
using UnityEngine;

namespace Scenes.CA_TrackGenerator
{
	public static class TrackGenerator5
	{
		public static Object Build()
		{
			return ChaseTrack.Generator(5);
		}
	}
}
