/*
 * Shows the next level number, one above the current character's level progression, when the
 * window opens; the label is only rewritten when that number changes.
 */
using UnityEngine;

public class CA_LevelUpScreen : UIWindow
{
	[SerializeField]
	private UILabel _labelLevel;
	
	public UILabel LabelLevel
	{
		get
		{
			return _labelLevel;
		}
	}
	
	private int _levelShownValue = -1;
	public int Level
	{
		set
		{
			if (_levelShownValue != value)
			{
				_levelShownValue = value;
				_labelLevel.text = _levelShownValue.ToString();
			}
		}
	}
	
	public override void Open()
	{
		base.Open();
		
		Level = GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1;
	}
	
	public void Next()
	{
	}
}
