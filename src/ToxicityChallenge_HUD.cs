/*
 * Game HUD showing the tiles remaining and the game time through write-only properties, which
 * update their labels only when the value changes.
 */
using UnityEngine;

public class ToxicityChallenge_HUD : HUD 
{
	[SerializeField] private UILabel mo_TilesLeftLabel;
	private UILabel po_TilesLeftLabel
	{
		get
		{
			return this.mo_TilesLeftLabel;
		}
	}
    private int mi_TilesLeft;
    public int pi_TilesLeft
    {
        set
        {
            // mi_TilesLeft starts at 0, so assigning 0 first leaves the label's existing text.
            if (value != mi_TilesLeft)
            {
                mi_TilesLeft = value;
                mo_TilesLeftLabel.text = mi_TilesLeft.ToString();
            }
        }

    }

    private ChaseBelnonoMCControl mo_AttachedMainCharacter;
    public ChaseBelnonoMCControl AttachedMainCharacter
    {
        get { return mo_AttachedMainCharacter; }
        set { 
            mo_AttachedMainCharacter = value;
        }
    }


    [SerializeField]
    private UILabel mo_GameTimerLabel;
    public UILabel GameTimerLabel
    {
        get
        {
            return mo_GameTimerLabel;
        }
    }

    private float mf_ShowGameTime;
    public float GameTimer
    {
        set
        {
            // Same rule: a first value of 0 leaves the label unchanged; other values are formatted
            // by Tools.GetTimeString_MMSS.
            if( value != mf_ShowGameTime )
            {
                mf_ShowGameTime = value;

                GameTimerLabel.text = Tools.GetTimeString_MMSS(mf_ShowGameTime);
            }
        }
    }

}
