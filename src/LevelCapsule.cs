/*
 * A level button in one of three states (locked, new or played) that shows the level number, a
 * background for its state and, once played, filled or empty stars. Update redraws whenever Level,
 * StarCount or CurrentState differs from the copy taken at the last redraw, so callers only set
 * those public fields. A click raises OnCapsuleClick with this capsule.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCapsule :  MonoBehaviour
{
    public enum StateType
    {
        Locked,
        New,
        Played
    };

    public delegate void OnCapsuleClickHandler(LevelCapsule capsule);
    public event OnCapsuleClickHandler OnCapsuleClick;

    public UILabel LabelNew;
    public UILabel LabelPlayed;
    public UISprite BackGround;
    public GameObject Stars;
    public List<UISprite> StarSprites;

    public string BackgroundSpriteNameLocked;
    public string BackgroundSpriteNameNew;
    public string BackgroundSpriteNamePlayed;
    public string BackgroundSpriteNameFinished;
    public string StarSpriteNameEmpty;
    public string StarSpriteNameFilled;

    public int Level;
    public int StarCount;
    public StateType CurrentState;

    private int _lastLevel;
    private int _lastStarCount;
    private StateType _lastCurrentState;

	// Use this for initialization
	private void Start () 
    {
        UpdateInterface();
    }
	
	// Update is called once per frame
	private void Update () 
    {
        if( Level!=_lastLevel ||
            StarCount!=_lastStarCount ||
            CurrentState!=_lastCurrentState )
        {
            UpdateInterface();
        }   
	}

    private void UpdateInterface()
    {
        // Copies are taken first so the next Update compares against what is drawn here.
        _lastLevel=Level;
        _lastStarCount=StarCount;
        _lastCurrentState=CurrentState;

        // Both labels carry the number; the state decides which one is visible.
        LabelNew.text = Level.ToString();
        LabelPlayed.text = Level.ToString();

        switch( CurrentState )
        {
                case StateType.Locked:
                {
                    LabelNew.gameObject.SetActive(false);
                    LabelPlayed.gameObject.SetActive(false);
                    Stars.gameObject.SetActive(false);
                     
                    BackGround.spriteName = BackgroundSpriteNameLocked;  
                } break;

                case StateType.New:
                {
                    LabelNew.gameObject.SetActive(true);
                    LabelPlayed.gameObject.SetActive(false);
                    Stars.gameObject.SetActive(false);

                    BackGround.spriteName = BackgroundSpriteNameNew;  
                } break;

                case StateType.Played:
                {
                    LabelNew.gameObject.SetActive(false);
                    LabelPlayed.gameObject.SetActive(true);
                    Stars.gameObject.SetActive(true);

                    // With 3 star sprites, a StarCount of 2 gives the played background and 3 or
                    // more gives the finished one.
                    if (StarCount < StarSprites.Count)
                    {
                        BackGround.spriteName = BackgroundSpriteNamePlayed;
                    }
                    else
                    {
                        BackGround.spriteName = BackgroundSpriteNameFinished;
                    }


                    // StarCount 2 of 3 fills sprites 0 and 1 and leaves sprite 2 empty.
                    for( int index = 0; index < StarSprites.Count; index ++ )
                    {
                        StarSprites[index].spriteName = (index < StarCount)? StarSpriteNameFilled : StarSpriteNameEmpty;
                    }
                } break;
        }
    }

    private void OnButtonClick()
    {
        // Does nothing when there are no subscribers.
        if (OnCapsuleClick != null)
        {
            OnCapsuleClick( this );
        }
    }
}
