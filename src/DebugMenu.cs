/*
 * Debug panel that shows the current character's level every frame. It moves the level up or down
 * by setting the cumulative score to the new level's threshold, then has GameData recompute the
 * level.
 */
using UnityEngine;

public class DebugMenu : MonoBehaviour
{
	public UILabel LabelLevel
	{
		get
		{
			return this._labelLevel;
		}
	}

	public int Level
	{
		set
		{
			// Writes the label only on change; the initial -1 forces the first refresh to write.
			if (this._levelShownValue != value)
			{
				this._levelShownValue = value;
				this._labelLevel.text = this._levelShownValue.ToString();
			}
		}
	}

	private void Update()
	{
		this.Refresh();
	}

	public void IncreasePlayerLevel()
	{
		int level = Mathf.Min(GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1, GameManager.kMaxPlayerLevel);
		GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore = GameManager.GetCumulativeScoreForLevel(level);
		GameData.Instance.RefreshLevel();
	}

	public void DecreasePlayerLevel()
	{
		int level = Mathf.Max(GameData.Instance.GetCurrentCharacterLevelProgression().Level - 1, 0);
		GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore = GameManager.GetCumulativeScoreForLevel(level);
		GameData.Instance.RefreshLevel();
	}

	public void Refresh()
	{
		// Shown one above the stored level, so a stored 0 reads 1.
		this.Level = GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1;
	}

	[SerializeField]
	private UILabel _labelLevel;

	private int _levelShownValue = -1;
}
