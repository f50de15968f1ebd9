using UnityEngine;

namespace Scenes.ATP
{
	/// <summary>
	/// The library walls behind three floor pieces (art left blank).
	/// </summary>
	public static class Background_Library_01
	{
		public static Object Build()
		{
			return Parts.Piece("Background_Library_01", Parts.FloorLength * 3, false);
		}
	}
}
