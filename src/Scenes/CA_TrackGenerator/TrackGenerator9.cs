/*
 * Builds the difficulty-9 track generator, which starts from a plain Start block.
 */
using UnityEngine;

namespace Scenes.CA_TrackGenerator
{
	public static class TrackGenerator9
	{
		public static Object Build()
		{
			return ChaseTrack.Generator(9);
		}
	}
}
