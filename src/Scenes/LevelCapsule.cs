using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// A stage's capsule on the stage selection (the prefab LevelSelect copies ten times): the number
	/// shown new or played, the background, three stars. Its tap is OnButtonClick on the capsule.
	/// </summary>
	public static class LevelCapsule
	{
		public static Object Build()
		{
			GameObject go = new GameObject("LevelCapsule");
			global::LevelCapsule capsule = go.AddComponent<global::LevelCapsule>();
			capsule.LabelNew = Inspector.Child(go, "LabelNew").AddComponent<UILabel>();
			capsule.LabelPlayed = Inspector.Child(go, "LabelPlayed").AddComponent<UILabel>();
			capsule.BackGround = Inspector.Child(go, "BackGround").AddComponent<UISprite>();
			capsule.Stars = Inspector.Child(go, "Stars");
			capsule.StarSprites = new List<UISprite>();
			for (int i = 1; i <= 3; i++)
			{
				capsule.StarSprites.Add(Inspector.Child(capsule.Stars, "Star" + i).AddComponent<UISprite>());
			}
			capsule.BackgroundSpriteNameLocked = "Capsule_Locked";
			capsule.BackgroundSpriteNameNew = "Capsule_New";
			capsule.BackgroundSpriteNamePlayed = "Capsule_Played";
			capsule.BackgroundSpriteNameFinished = "Capsule_Finished";
			capsule.StarSpriteNameEmpty = "Star_Empty";
			capsule.StarSpriteNameFilled = "Star_Filled";
			return go;
		}
	}
}
