/*
 * Holds session state shared across minigame scenes in static fields: current minigame, selected
 * character, difficulty, success flag, and a chrono that times each play. StartGame sends an
 * analytics event, restarts the chrono and loads the scene pair for the current minigame. The
 * Return methods stop the chrono, report the elapsed time and load a menu scene. EndGame, Reinit
 * and Reload set or clear the end and success flags, and subclasses can override them. The level
 * helpers convert between player level and cumulative score using ScoreToLevelUp, where entry i is
 * the score needed to go from level i to i+1.
 */
using UnityEngine;
using System;

public class GameManager : ManagerSingleton<GameManager> {

	/// <summary>
	/// Bounds SelectedDifficulty to 0..10 through the clamp in its setter.
	/// </summary>
	public const int kNumDifficulty = 11;

	public const int kCoinScore = 550;

	public const int kScorePerDifficultyLevel = 5000;
	public const float kScorePerTimeLeft = 2000f;

	public const int kMaxPlayerLevel = 19;

	public enum Minigame
	{
		ChaseBelnono = 0,
		ToxicityChallenge,
		AvoidTheParent,
		HideAndSneek,
		DontScareTheTeen,
		ScareSimulator,
		Count,
	}

	private static Minigame _currentMinigame;
	public static Minigame CurrentMinigame
	{
		get { return _currentMinigame; }
		set { _currentMinigame = value; }
	}
	
	/// <summary>
	/// Indexed by the Minigame value, so the order must match the enum declaration; Count has no
	/// entry.
	/// </summary>
	private static string[] _minigameNames = {
		"Chase Belnono",
		"Toxicity Challenge",
		"Avoid The Parent",
		"Hide And Sneek",
		"Dont Scare The Teen",
		"Scare Simulator"
	};

	public static string GetMinigameName( Minigame minigame )
	{
		// There is no range check, so passing Count indexes past the end of the array.
		return _minigameNames[ (int)minigame ];
	}


	public enum Characters
	{
		Mike = 0,
		Sulley,
		Count,
	}
	private static string[] _characterNames = {
		"Mike",
		"Sulley"
	};
	public static string GetCharacterName( Characters character )
	{
		DebugTools.Assert( (int)character < (int)Characters.Count, string.Format("GameManager GetCharacterName() Invalid Character {0}\n", character) );
		return _characterNames[ (int)character ];
	}


	[SerializeField]
	private static Characters _selectedCharacter;
	public static Characters SelectedCharacter
	{
		get { return _selectedCharacter; }
		set {	_selectedCharacter = value; }
	}


	private static int _selectedDifficulty = 1;
	public static int SelectedDifficulty
	{
		get { return _selectedDifficulty; }
		// Out-of-range values are pinned rather than rejected: setting 15 stores 10, and setting
		// -3 stores 0.
		set { _selectedDifficulty = Mathf.Clamp( value, 0, kNumDifficulty-1 ); }
	}


	private static bool _isMinigameSuccess = false;
	public static bool IsMinigameSuccess
	{
		get { return _isMinigameSuccess; }
		set { _isMinigameSuccess = value; }
	}


	private bool _isGameEnd = false;
	public bool IsGameEnd
	{
		get { return _isGameEnd; }
		set { _isGameEnd = value; }
	}


	/// <summary>
	/// Static, so the timing survives scene loads and is shared by every GameManager instance.
	/// </summary>
	private static Chrono _gameChrono = new Chrono();



	// Score to bump the player level.
	static public int[] ScoreToLevelUp = new int[]
	{
		70000,		205000,		220000,		240000,		310000,		335000,		360000,		390000,		560000,		905000,		1305000,
		1765000,	2285000,	2880000,	3555000,	4315000,	5180000,	6715000,	8460000,	10440000,	15505000,	16745000,
		18085000,	20420000,	22050000,	23815000,	26840000,	28985000,	31305000,	35220000,	38035000,	41080000,	46140000,
		49830000,	53820000,	60360000,	65190000,	70405000,	78850000,	85160000,	91975000,	102880000,	111110000,
		119995000,	134065000,	144790000,	156375000,	174515000,	188475000,	223250000,	241110000,	260400000,	281235000,
		312665000,	337680000,	364690000,	405120000,	437530000,	472535000,	552865000,	597095000,	644860000,	696450000,
		771450000,	833165000,	899820000,	996100000,	1075790000,	1161855000,	1377220000,	1487400000,	1606390000,	1773455000,
		1915330000,	1915330000,	1915330000,	1915330000,	1915330000,	1915330000,
	};

	protected virtual void Update()
	{
		// Time is not accumulated while the game flow is paused, so paused time is left out of the
		// reported play time.
		if( GameFlowManager.IsPaused() )
			return;

		_gameChrono.Update( Time.deltaTime );
	}

	/// <summary>
	/// Sums the first level entries: level 0 gives 0, and level 2 gives 70000+205000 = 275000.
	/// </summary>
	static public int GetCumulativeScoreForLevel( int level )
	{
		int result = 0;
		for( int i = 0; i < level; ++i )
		{
			// The int sum reaches about 2.1 billion at level 49 and overflows from level 50.
			result += ScoreToLevelUp[i];
		}
		return result;
	}

	/// <summary>
	/// Pays each step's cost in turn and counts a level only when the remainder stays non-negative.
	/// Example: 275000 becomes 205000, then 0, giving 2. 100000 becomes 30000, then -175000, giving
	/// 1. A score of zero or less returns 0.
	/// </summary>
	static public int GetLevelByCumulativeScore( int cumulativeScore )
	{
		int result = 0;
		while( cumulativeScore > 0 )
		{
			cumulativeScore -= ScoreToLevelUp[result];
			if( cumulativeScore >= 0 )
			{
				++result;
			}
		}
		return result;
	}

	/// <summary>
	/// Uses a strict comparison, so a score exactly equal to an entry stays on that level and
	/// yields 1.0 (70000 gives 70000/70000). Example: 100000 passes level 0 with 30000 left, giving
	/// 30000/205000, about 0.146.
	/// </summary>
	static public float GetPercentToNextLevelUp( int cumulativeScore )
	{
		int level = 0;
		while( cumulativeScore > ScoreToLevelUp[level] )
		{
			cumulativeScore -= ScoreToLevelUp[level];
			++level;
		}
		return (float)(cumulativeScore) / (float)ScoreToLevelUp[level];
	}

	protected override void Awake() 
	{
		base.Awake();
		// Makes sure the quality manager exists, so the device quality level is applied when this
		// manager wakes.
		QualityManager.Instantiate();
	}


	protected virtual void Reinit()
	{
		IsGameEnd = false;
		IsMinigameSuccess = false;
	}

	// We reload the current level.
	protected virtual void Reload()
	{
		IsGameEnd = false;
		IsMinigameSuccess = false;
	}

	public virtual void RestartLevel( bool mustReload = false )
	{
		// Logged with the label "restart" before either overridable reset path runs.
		AnalyticsEvent.SendGameAction( GetMinigameName(CurrentMinigame), "game_start", "restart", string.Empty, SelectedDifficulty );
		
		if( mustReload )
		{
			Reload();
		}
		else
		{
			Reinit();
		}
	}

	public static void StartGame()
	{
		// Must destroy banner to be able to see gameplay.
		SellariaIADManager.Instance.DestroyBanner();

		AnalyticsEvent.SendGameAction( GetMinigameName(CurrentMinigame), "game_start", "NULL", string.Empty, SelectedDifficulty );
		// Reset before Start so this play is timed from zero rather than adding to the previous
		// run.
		_gameChrono.Reset();
		_gameChrono.Start();
		IsMinigameSuccess = false;

		switch( CurrentMinigame )
		{
			case Minigame.ChaseBelnono:
				GameFlowManager.LoadScene( "ChaseBelnono_GameplaySetup", "LoadingScreen_ChaseBelnono" );
				break;
			case Minigame.ToxicityChallenge:
				GameFlowManager.LoadScene( "ToxicityChallenge_GameplaySetup", "LoadingScreen_ToxicityChallenge" );
				break;
			case Minigame.AvoidTheParent:
				GameFlowManager.LoadScene( "AvoidTheParent", "LoadingScreen_AvoidTheParent" );
				break;
		}
	}


	private void QuitGame()
	{
		// Stopped before reporting, so the time sent to analytics is final.
		_gameChrono.Stop();
		AnalyticsEvent.SendTimingAction( GetMinigameName(CurrentMinigame), _gameChrono.GetTime() );
	}


	public void ReturnToMenu()
	{
		QuitGame();
		GameFlowManager.LoadScene( "MainMenu", "LoadingScreen_Black" );
	}


	public void ReturnToGameSetup()
	{
		QuitGame();
		GameFlowManager.LoadScene( "GameSetup", "LoadingScreen_Black" );
	}


	public void ReturnToLevelSelection()
	{
		QuitGame();
		GameFlowManager.LoadScene( "LevelSelection", "LoadingScreen_Black" );
	}


	public virtual void EndGame( bool win )
	{
		IsGameEnd = true;
		IsMinigameSuccess = win;
		if( win )
		{
			// On a win, the star count of the current run is attached to the success event.
			AnalyticsEvent.SendGameAction( GetMinigameName(CurrentMinigame), "success", "stars", GameData.Instance.CurrentRunData.StarCount.ToString(), SelectedDifficulty );
		}
	}


    // Social media post if highscore.
    public static string GetHighScoreMessage(GameManager.Minigame minigame, int score, int stage, string link)
    {
        bool foundLocValue;
        // Always reads the ChaseBelnono key whatever minigame is passed; score and stage fill
        // format slots {0} and {1}, and a non-empty link is appended after a space.
        string message = SellariaLocalization.Instance.GetValue("SocialMessageChaseBelnono", out foundLocValue);
        message = String.Format(message, score, stage);
        if (string.IsNullOrEmpty(link) == false)
        {
            message = message + " " + link;
        }
        return message;
    }

    public static string GetShortHighScoreMessage(GameManager.Minigame minigame, int score, int stage, string link)
    {
        bool foundLocValue;
        // The key is built from the enum name, for example "TwitterSocialMessageToxicityChallenge"
        // for ToxicityChallenge.
        string message = SellariaLocalization.Instance.GetValue("TwitterSocialMessage" + minigame.ToString(), out foundLocValue);
        message = String.Format(message, score, stage);
        if (string.IsNullOrEmpty(link) == false)
        {
            message = message + " " + link;
        }
        return message;
    }

    public static string GetHighScoreMessageTitle(GameManager.Minigame minigame, int score)
    {
        bool foundLocValue;
        return SellariaLocalization.Instance.GetValue("SocialTitleChaseBelnono", out foundLocValue);
    }
}
