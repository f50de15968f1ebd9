/*
 * Keeps a stats bar in sync with player data: Refresh runs in Awake and every frame, and each
 * setter rewrites its label only when the value differs from the last one shown. Level progress is
 * drawn as a count of gradient-colored bars, the rest black.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatsBar : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelCoins = null;
	public UILabel LabelCoins { get { return _labelCoins; } }
	/// <summary>
	/// Starting at -1 makes the first assignment write the label, unless the value itself is -1.
	/// </summary>
	private int _coinsShownValue = -1;
	public int Coins
	{
		set
		{
			if(_coinsShownValue != value)
			{
				_coinsShownValue = value;
				_labelCoins.text = _coinsShownValue.ToString();
			}
		}
	}

	[SerializeField]
	private UILabel _labelMoney = null;
    public UILabel LabelMoney { get { return _labelMoney; } }
    private int _moneyShownValue = -1;
    public int Money
    {
        set
        {
            if(_moneyShownValue != value)
            {
                _moneyShownValue = value;
                _labelMoney.text = _moneyShownValue.ToString();
            }
        }
    }

    [SerializeField]
    private UILabel _labelSecondChances = null;
    public UILabel LabelSecondChances { get { return _labelSecondChances; } }
    private int _secondChancesShownValue = -1;
    public int SecondChances
    {
        set
        {
            if(_secondChancesShownValue != value)
            {
                _secondChancesShownValue = value;
                _labelSecondChances.text = _secondChancesShownValue.ToString();
            }
        }
    }

	public List<UISprite> Bars = new List<UISprite>();
	public Color BarsStartColor;
	public Color BarsEndColor;
	[SerializeField]
	private UILabel _labelLevel = null;
	public UILabel LabelLevel { get { return _labelLevel; } }
	private int _levelShownValue = -1;
	public int Level
	{
		set
		{
			if(_levelShownValue != value)
			{
				_levelShownValue = value;
				_labelLevel.text = _levelShownValue.ToString();
			}
		}
	}
	/// <summary>
	/// Last number of lit bars, so colors are only recomputed when that count changes.
	/// </summary>
	private int _numLevelProgressionBarsShown = -1;
	public float LevelProgression
	{
		set
		{
			float clampedValue = Mathf.Clamp(value, 0, 1);
			// Full progress wraps to no bars lit.
			if (clampedValue == 1.0f)
				clampedValue = 0.0f;

			// Truncated count: 0.55 with 10 bars lights 5.
			int numBarsToShow = (int) (clampedValue * Bars.Count);

			if (_numLevelProgressionBarsShown != numBarsToShow)
			{
				_numLevelProgressionBarsShown = numBarsToShow;
				for(int i = 0; i < Bars.Count; ++i)
				{
					if(i < _numLevelProgressionBarsShown)
					{
						// Blends from the start color at the first bar to the end color at the
						// last, across the whole row.
						float multiplier = (float)i / ((float)(Bars.Count - 1));
						Bars[i].color = new Color(BarsEndColor.r * multiplier + BarsStartColor.r * (1.0f - multiplier), 
						                          BarsEndColor.g * multiplier + BarsStartColor.g * (1.0f - multiplier), 
						                          BarsEndColor.b * multiplier + BarsStartColor.b * (1.0f - multiplier), 
						                          BarsEndColor.a * multiplier + BarsStartColor.a * (1.0f - multiplier));
					}
					else
					{
						Bars[i].color = Color.black;
					}
				}
			}
		}
	}

    protected virtual void Awake()
    {
        DebugTools.Assert(_labelCoins != null, string.Format("StatsBox {0} has no _labelCoins\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_labelMoney != null, string.Format("StatsBox {0} has no _labelMoney\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_labelSecondChances != null, string.Format("StatsBox {0} has no _labelSecondChances\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_labelLevel != null, string.Format("StatsBox {0} has no _labelLevel\n", DebugTools.GetHierarchy(gameObject)));

        // Filled here so labels are correct before the first Update.
        Refresh();
    }

    private void Update()
    {
        Refresh();
    }

    public void Refresh()
    {
        Coins = GameData.Instance.CurrentPlayerData.Coins;
        Money = GameData.Instance.CurrentPlayerData.Money;
        SecondChances = GameData.Instance.CurrentPlayerData.SecondChances;
        // Shown one higher than the stored level.
        Level = GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1;
        // The cumulative score is cast to int before computing the percentage, dropping any
        // fraction.
        LevelProgression = GameManager.GetPercentToNextLevelUp((int)GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore);
    }
}
