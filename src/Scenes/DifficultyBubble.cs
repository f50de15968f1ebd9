using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// One difficulty of the game setup (the prefab GameSetupMenu adds once per difficulty): its
	/// number and its sprite. Its tap is OnClick on the bubble.
	/// </summary>
	public static class DifficultyBubble
	{
		public static Object Build()
		{
			GameObject go = new GameObject("DifficultyBubble");
			global::DifficultyBubble bubble = go.AddComponent<global::DifficultyBubble>();
			bubble.Label = Inspector.Child(go, "Label").AddComponent<UILabel>();
			bubble.Sprite = Inspector.Child(go, "Sprite").AddComponent<UISprite>();
			return go;
		}
	}
}
