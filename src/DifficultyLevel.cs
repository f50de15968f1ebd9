using UnityEngine;

/// <summary>
/// Settings holder for one difficulty. Fields are public and nothing checks them; the empty
/// constructor leaves every value at zero.
/// </summary>
public class DifficultyLevel 
{
	//le pourcentage de spawn possible d'obstacle sur les noeuds
	public float ObstacleSpawnPercent = 0.0f;

	//le temps du jeux avant le end
	public float GameTime = 0.0f;

	//temps avant que belnono puisse rider le main character
	public float TimeToRideBelnono = 0.0f;

	//possible variation en plus ou en moins sur le temp avant que belnono puisse rider
	public float TimeToRideBelnonoVariation = 0.0f;

	//vitesse de top du main character
	public float MainCharacterTopSpeed = 0.0f;

	//facteur ajouté a la vitesse d'belnono par rapport a la vitesse top du main character
	public float BelnonoSpeedDifferenceFactor = 0.0f;

	//le ratio de difficulté d'embarquer archi lorsqu'il veut monter
	public float BelnonoRideDifficulty = 0.0f;

	//le score pour obtenir chaque étoile
	public int ScoreForOneStar = 0;
	public int ScoreForTwoStar = 0;
	public int ScoreForThreeStar = 0;

	//le temps pour que belnono attrape le main character
	public float BelnonoGrabTimer = 0.0f;

	//le constructeur vide
	public DifficultyLevel()
	{
	}

	//le constructeur avec les paramettres complet
	public DifficultyLevel(float obstacleSpawnPercent, float gameTime, float timeToRideBelnono, float timeToRideBelnonoVariation
		, float mainCharacterTopSpeed, float belnonoSpeedDifferenceFactor, float belnonoRideDifficulty, int scoreForOneStar, int scoreForTwoStar, int scoreForThreeStar, float belnonoGrabTimer)
	{
		// Arguments map one to one onto the fields, in declaration order. Several neighbouring
		// floats share a type, so swapped arguments still compile.
		ObstacleSpawnPercent = obstacleSpawnPercent;
		GameTime = gameTime;
		TimeToRideBelnono = timeToRideBelnono;
		TimeToRideBelnonoVariation = timeToRideBelnonoVariation;
		MainCharacterTopSpeed = mainCharacterTopSpeed;
		BelnonoSpeedDifferenceFactor = belnonoSpeedDifferenceFactor;
		BelnonoRideDifficulty = belnonoRideDifficulty;
		ScoreForOneStar = scoreForOneStar;
		ScoreForTwoStar = scoreForTwoStar;
		ScoreForThreeStar = scoreForThreeStar;
		BelnonoGrabTimer = belnonoGrabTimer;
	}
}
