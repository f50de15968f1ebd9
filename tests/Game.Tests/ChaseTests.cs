using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

// The chase: a run from GameManager.StartGame (as stage selection starts it) to the tally, pause,
// the tutorial, and the rules they rest on.
public class ChaseTests : GameTest
{
	/// <summary>
	/// The GameManager singleton cast to the chase's own manager; it only holds one while a chase
	/// scene runs.
	/// </summary>
	static ChaseBelnonoGameManager Manager => (ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance;
	static ChaseBelnonoMCControl Runner => Manager.GetMainCharacterController().Control;
	static Belnono Belnono => Manager.BelnonoControl.ControlledObject;
	static CA_HUDData Hud => ManagerSingleton<CA_HUDData>.Instance;
	static GameData.RunData Run => GameData.Instance.CurrentRunData;

	// As stage selection does it (the tutorial is stage 0), once the boot has set up the sounds.
	void StartRun(int stage)
	{
		// The boot scene is not run here, so the sound tree it would build is made first.
		Scenes.DevSplash.AudioTree();
		GameManager.SelectedDifficulty = stage;
		GameManager.StartGame();
		// Two seconds of frames let the loading screen load the level before the scene name is
		// checked.
		Play("seconds 2");
		Assert.Equal("ChaseBelnono_GameplaySetup", Application.loadedLevelName);
	}

	/// <summary>
	/// False when no object has that name; otherwise the object must carry a UIWindow, whose
	/// opened-or-opening state is the answer.
	/// </summary>
	static bool IsOpen(string window)
	{
		GameObject go = GameObject.Find(window);
		return go != null && go.GetComponent<UIWindow>().IsOpenedOrOpening;
	}

	// What the screen shows: an object by its path under a window.
	static bool Shown(string path)
	{
		// Splitting into at most two parts keeps deeper paths whole:
		// "TallyScreen/ScorePanel/TotalScore" gives the window "TallyScreen" and the child path
		// "ScorePanel/TotalScore", which Transform.Find follows. The child must exist.
		string[] parts = path.Split('/', 2);
		GameObject window = GameObject.Find(parts[0]);
		return window != null && window.transform.Find(parts[1]).gameObject.activeInHierarchy;
	}

	static string Text(string path) => GameObject.Find(path.Split('/')[0]).transform.Find(path.Split('/', 2)[1]).GetComponent<UILabel>().text;

	static void Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++)
			StandIn.Frame();
		Assert.True(done());
	}

	// Plays as someone watching the screen: a swipe before each obstacle, a tap on Belnono once
	// he can be grabbed, taps against the lean while riding, and the gesture each tutorial window asks.
	static void PlayChase(Func<bool> done, float seconds, bool grab = true)
	{
		// Frames left before the next action. After an action it is set to 6, so gestures come at
		// most every 0.2 s and a swipe's or touch's frames play out first; the idle branch sets it
		// to 1, and since --wait then gives 0, the very next frame looks again.
		int wait = 0;
		for (int i = 0; i < seconds * 30 && !done(); i++)
		{
			StandIn.Frame();
			if (--wait > 0)
				continue;
			wait = 6;
			// The first active object with a TutorialScreen names the window on screen, and that
			// name picks the gesture below.
			string tutorial = StandIn.SceneObjects().Where(o => o.activeInHierarchy && o.GetComponent<TutorialScreen>() != null).Select(o => o.name).FirstOrDefault();
			// A hurdle or bar between 0 and 5 units ahead of the runner on z, the run's direction
			// here.
			GameObject obstacle = StandIn.SceneObjects().FirstOrDefault(o => o.activeInHierarchy && (o.name == "Hurdle" || o.name == "Bar")
				&& o.transform.position.z - Runner.ControlledObject.GetPosition().z is > 0f and < 5f);
			// The branch order is the priority: tutorial windows, then pause, then keeping the
			// ride balanced, then grabbing, then obstacles.
			if (tutorial == "TutorialJump" || tutorial == "TutorialSlide")
				Play(tutorial == "TutorialJump" ? "swipe up" : "swipe down");
			else if (tutorial == "TapLeft" || tutorial == "TapRight")
				Play(tutorial == "TapLeft" ? "touch 200 240" : "touch 600 240");
			else if (tutorial == "TapToRide" || tutorial == "TutorialComplete")
				Play("touch 400 240");
			else if (GameFlowManager.IsPaused())
				continue;
			else if (Hud.IsRidingTime && Hud.RideIndicatorFactor is > 0.62f or < 0.38f)
				Play(Hud.RideIndicatorFactor > 0.5f ? "touch 200 240" : "touch 600 240");
			else if (Hud.IsPounceActivated && grab)
			{
				// One unit above Belnono's position, projected to screen pixels, is where the tap
				// lands.
				Vector3 at = Camera.main.WorldToScreenPoint(Belnono.GetPosition() + Vector3.up);
				Play($"touch {(int)at.x} {(int)at.y}");
			}
			else if (obstacle != null && !Hud.IsRidingTime)
				Play(obstacle.name == "Hurdle" ? "swipe up" : "swipe down");
			else
				wait = 1;
		}
		Assert.True(done());
	}

	/// <summary>
	/// The save file is deserialised back with XmlSerializer, so the checks see what was written,
	/// not the live GameData.
	/// </summary>
	GameData Saved()
	{
		using (FileStream file = File.OpenRead(Path.Combine(DataPath, "savegamedata.xml")))
			return (GameData)new XmlSerializer(typeof(GameData)).Deserialize(file);
	}

	[Fact]
	public void RunLeftAloneAtStageOneIsLostByTheClockAndRestartsInPlace()
	{
		StartRun(1);
		// Left alone, the run can end only when the clock runs out.
		Until(() => IsOpen("TallyScreen"), 110f);
		Assert.False(Run.Win);
		Assert.Equal(0, Run.StarCount);
		Assert.Equal(0, Run.TimeBonus + Run.DifficultyBonus);
		Assert.True(Run.Coins > 0);
		// A lost run's total is the distance score truncated to an int plus coins times
		// kCoinScore, with no bonuses.
		Assert.Equal((int)Run.DistanceScore + Run.Coins * GameManager.kCoinScore, Run.TotalScore);
		Assert.True(Shown("TallyScreen/Fail") && !Shown("TallyScreen/Win"));

		// The score text is read only once the tally has gone on to show its home icon.
		Until(() => Shown("TallyScreen/HomeIcon"), 20f);
		Assert.Equal(SellariaLocalization.Instance.GetFormattedInt(Run.TotalScore), Text("TallyScreen/ScorePanel/TotalScore"));
		GameData saved = Saved();
		// Index 0 of the per-minigame save tables is the one this run updates, as the unlock level
		// checked elsewhere in this class shows.
		Assert.Equal(Run.TotalScore, saved.CurrentPlayerData.RunsBestData[0].LevelData[1].TotalScore);
		Assert.Equal(0, saved.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0]);
		Assert.Equal(1, saved.CharacterLevelProgressionTable[0].Level);

		// Restart stays in the scene: the runner is back near z 0 with no distance and not yet
		// playable, and the playable phase returns within 8 seconds.
		Play("click TallyScreen Restart", "frames 5");
		Assert.True(IsOpen("HUD") && !IsOpen("TallyScreen"));
		Assert.True(Runner.ControlledObject.GetPosition().z < 1f && Run.DistanceScore == 0f && !Manager.IsInPlayableGamePhase());
		Play("seconds 8");
		Assert.True(Manager.IsInPlayableGamePhase() && Run.DistanceScore > 0f);
	}

	[Fact]
	public void RunWonByRidingBelnonoScoresStarsSavesAndGoesOnToStageTwo()
	{
		StartRun(1);
		// PlayChase with grabbing on, so the run can be won by catching Belnono.
		PlayChase(() => IsOpen("TallyScreen"), 110f);
		Assert.True(Run.Win);
		Assert.Equal(5000, Run.DifficultyBonus);
		Assert.True(Run.TimeBonus > 0 && Run.StarCount >= 1);
		Assert.Equal(Manager.GetStarCountForScore(Run.TotalScore), Run.StarCount);
		// A win adds the 5000 stage-1 difficulty bonus and the time bonus to the lost-run formula.
		Assert.Equal((int)Run.DistanceScore + Run.Coins * GameManager.kCoinScore + 5000 + Run.TimeBonus, Run.TotalScore);

		Until(() => Shown("TallyScreen/HomeIcon"), 20f);
		Assert.True(Shown("TallyScreen/NextButton") && Shown("TallyScreen/Win"));
		GameData saved = Saved();
		Assert.Equal(2, saved.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0]);
		Assert.Equal(Run.StarCount, saved.CurrentPlayerData.RunsBestData[0].LevelData[1].StarCount);
		Assert.True(saved.CharacterLevelProgressionTable[0].CumulativeScore > GameManager.ScoreToLevelUp[0]);

		Play("click TallyScreen PlayNext");
		// The scene already has this name before the reload, so the wait also needs the old tally
		// screen gone.
		Until(() => Application.loadedLevelName == "ChaseBelnono_GameplaySetup" && GameObject.Find("TallyScreen") == null, 5f);
		Assert.Equal(2, GameManager.SelectedDifficulty);
		Play("seconds 2");
		Assert.Equal(0f, Run.DistanceScore);
		Assert.True(IsOpen("HUD"));
	}

	[Fact]
	public void EscapePausesTheClockAndResumeGoesOn()
	{
		StartRun(1);
		Until(() => Manager.IsInPlayableGamePhase(), 8f);
		Play("frames 3", "key Escape", "frames 2");
		Assert.True(GameFlowManager.IsPaused() && IsOpen("PauseMenu"));
		float clock = Hud.GameTimerRatio, z = Runner.ControlledObject.GetPosition().z;
		Play("seconds 3");
		// Paused, neither the clock nor the runner moves in 3 seconds.
		Assert.Equal(clock, Hud.GameTimerRatio);
		Assert.Equal(z, Runner.ControlledObject.GetPosition().z);

		Play("click PauseMenu Resume");
		// The resume can take frames while the pause window closes, hence the wait.
		Until(() => !GameFlowManager.IsPaused(), 1f);
		Assert.True(IsOpen("HUD") && !IsOpen("PauseMenu"));
		Play("seconds 0.5");
		// More than 4 units in half a second: the runner moves again at over 8 units a second.
		Assert.True(Hud.GameTimerRatio < clock && Runner.ControlledObject.GetPosition().z > z + 4f);
	}

	[Fact]
	public void TutorialEndsByItsOwnRulesUnlocksStageOneAndGoesOnToIt()
	{
		StartRun(0);
		// The tutorial track starts with four fixed blocks in this order.
		Assert.Equal(new[] { "Tutorial_Start", "Tutorial_Jump", "Tutorial_Slide", "Tutorial_Catch" }, TrackGenerator.Instance.PathElementsObjects.Take(4).Select(b => b.Prefab.name));
		PlayChase(() => IsOpen("TutorialComplete"), 90f);
		Assert.True(Run.Win);
		// Finishing the tutorial saves stage 1 as unlocked and shows no tally screen.
		Assert.Equal(1, Saved().CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0]);
		Assert.False(IsOpen("TallyScreen"));

		Play("touch 400 240");
		Until(() => GameManager.SelectedDifficulty == 1 && GameObject.Find("TutorialComplete") == null, 5f);
		Play("seconds 2");
		Assert.False(Manager.IsTutorialLevel);
		Assert.True(IsOpen("HUD"));
	}

	[Fact]
	public void EndOfRunScoresCoinsBonusesAndStarsAndTopsUpTheFirstLevel()
	{
		// Star thresholds: under 110000 one star, from 110000 two, from 135000 three.
		StartRun(2);
		Assert.Equal(1, Manager.GetStarCountForScore(0f));
		Assert.Equal(1, Manager.GetStarCountForScore(109999.9f));
		Assert.Equal(2, Manager.GetStarCountForScore(110000f));
		Assert.Equal(3, Manager.GetStarCountForScore(135000f));

		Run.Coins = 10;
		Run.DistanceScore = 1000.7f;
		Manager.EndGame(false);
		Assert.Equal(5500, Run.CoinScore);
		Assert.Equal(0, Run.DifficultyBonus + Run.TimeBonus + Run.StarCount);
		// 10 coins give a coin score of 5500, 1000.7 truncates to 1000, and 1000 + 5500 = 6500.
		Assert.Equal(6500, Run.TotalScore);
		// Though the run scored 6500, the cumulative score is raised to 70000, the first level's
		// threshold in LevelsFollowTheCumulativeScore.
		Assert.Equal(70000f, GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore);
		Assert.Equal(0, GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0]);

		// The clock has not started: 90 s left, 2000 a second.
		Manager.EndGame(true);
		Assert.Equal(10000, Run.DifficultyBonus);
		Assert.Equal(180000, Run.TimeBonus);
		// 1000 + 5500 + 10000 + 180000 = 196500, above 135000, hence three stars.
		Assert.Equal(196500, Run.TotalScore);
		Assert.Equal(3, Run.StarCount);
		Assert.Equal(70000f + 5500 + 10000 + 180000, GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore);
		Assert.Equal(3, GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0]);
		// The best score before this win is the 6500 of the lost run.
		Assert.Equal(6500, CA_TallyScreen.sLastHighScore);
		GameData.RunData best = GameData.Instance.CurrentPlayerData.RunsBestData[0].LevelData[2];
		Assert.True(best.Win && best.TotalScore == 196500 && best.StarCount == 3);
	}

	[Fact]
	public void DistanceScoreEachSecondGrowsNearBelnonoAndWithTheTimeLeft()
	{
		StartRun(1);
		Until(() => Manager.IsInPlayableGamePhase(), 8f);
		Play("seconds 1");
		// A second into play, the score multiplier equals the share of the clock left.
		Assert.Equal(Hud.GameTimerRatio, Runner.pf_ScoreMultiplier, 4);
		// Paused, frames add no score, so each UpdateScore call below is measured on its own.
		GameFlowManager.SetPause(true);
		Runner.pf_ScoreMultiplier = 1f;
		// With the multiplier at 1, a second scores 5250 level with Belnono, 4000 at 4 units, and
		// 250 at 8 units as at 20.
		foreach ((float distance, float perSecond) in new[] { (0f, 5250f), (4f, 4000f), (8f, 250f), (20f, 250f) })
		{
			Belnono.SetPosition(Runner.ControlledObject.GetPosition() + Vector3.forward * distance);
			float before = Run.DistanceScore;
			Runner.UpdateScore(1f);
			Assert.Equal(perSecond, Run.DistanceScore - before, 1);
		}
	}

	[Fact]
	public void PowerupsTakeEffectAndUnlockWithTheRunnersLevel()
	{
		StartRun(1);
		Assert.Equal(CollectableType.Invulnerability, Manager.GetUnlockedPowerUpAtLevel(4));
		Assert.Equal(CollectableType.None, Manager.GetUnlockedPowerUpAtLevel(5));
		Assert.Equal(CollectableType.BigCoin, Manager.GetNextUnlockablePowerUpAtLevel(4));
		Assert.Equal(CollectableType.None, Manager.GetNextUnlockablePowerUpAtLevel(16));
		var spawners = TrackGenerator.Instance.gameObject.GetComponentsInChildren<CollectableSpawner>(true).Take(6).ToList();
		CollectableType chosen = CollectableType.Count;
		// At the start of the run the request is refused and chosen stays untouched.
		Assert.False(Manager.RequestMultiCollectableSpawnerSpawn(spawners, ref chosen));
		// A group forced to spawn shows one of its power-ups all the same.
		MultiCollectableSpawner group = TrackGenerator.Instance.gameObject.GetComponentsInChildren<MultiCollectableSpawner>()[0];
		group.Unspawn();
		group.IsAlwaysSpawned = true;
		group.Spawn();
		Assert.Single(group.GetComponentsInChildren<Collectable>());
		// 70000 reaches level 1, yet a spawn is refused until 16 seconds have run; then it yields
		// a magnet, and a request right after is refused again.
		GameData.Instance.AddScore(70000);
		Assert.False(Manager.RequestMultiCollectableSpawnerSpawn(spawners, ref chosen));
		Play("seconds 16");
		Assert.True(Manager.RequestMultiCollectableSpawnerSpawn(spawners, ref chosen));
		Assert.Equal(CollectableType.Magnet, chosen);
		Assert.False(Manager.RequestMultiCollectableSpawnerSpawn(spawners, ref chosen));

		// A coin counts once, twice under the coin multiplier (debug key U).
		int coins = Run.Coins;
		// Grabbing is off so catching Belnono cannot end the run while waiting for a coin.
		PlayChase(() => Run.Coins > coins, 10f, false);
		Assert.Equal(coins + 1, Run.Coins);
		Play("key U", "frames 2");
		coins = Run.Coins;
		PlayChase(() => Run.Coins > coins, 10f, false);
		Assert.Equal(coins + 2, Run.Coins);

		// Invulnerable (key I), a hit (key H) does nothing until it wears off.
		Play("key I", "frames 2", "key H", "frames 3");
		// While invulnerable the debug hit leaves the runner out of the hit state; 5 seconds on,
		// the same hit lands.
		Assert.IsNotType<ChaseBelnonoMCState_HitObstacle>(Runner.GetCurrentState());
		Play("seconds 5", "key H", "frames 3");
		Assert.IsType<ChaseBelnonoMCState_HitObstacle>(Runner.GetCurrentState());

		Play("key S", "seconds 1");
		Assert.Equal(1.25f, Runner.GetSpeedBoostMultiplier(), 3);
		coins = Run.Coins;
		// One big cap is worth 5 coins.
		Runner.CollectPowerupBigCap(null);
		Assert.Equal(coins + 5, Run.Coins);
		// The clock is full again, however much time is added.
		Manager.AddTime(1000f);
		Play("frames 1");
		Assert.Equal(1f, Hud.GameTimerRatio);
	}

	// The coin magnet (debug key M) reaches 4 units around the runner; only coins react to it, so a
	// timed jump clears a hurdle with it on.
	[Fact]
	public void WithTheCoinMagnetOnATimedJumpStillClearsAHurdle()
	{
		StartRun(1);
		Transform runner = Runner.ControlledObject.transform;
		GameObject magnet = runner.Find("Magnet").gameObject, hurdle = null;
		bool hit = false;
		// Each call turns the magnet on if it is off, records any hit, and remembers the first
		// hurdle ahead; done once the runner is 2 units past it.
		PlayChase(() =>
		{
			if (!magnet.activeSelf)
				Play("key M");
			hit |= Runner.GetCurrentState() is ChaseBelnonoMCState_HitObstacle;
			hurdle ??= StandIn.SceneObjects().FirstOrDefault(o => o.activeInHierarchy && o.name == "Hurdle" && o.transform.position.z > runner.position.z);
			return hurdle != null && hurdle.transform.position.z < runner.position.z - 2f;
		}, 60f, false);
		Assert.False(hit);
	}

	// Within reach in the second half of the clock, Belnono can be grabbed for his grab time (2.5 s
	// at stage 1); then he bursts out of reach.
	[Fact]
	public void BelnonoCanBeGrabbedOnlyInTheSecondHalfOfTheClockWithinReachWhileHisGrabTimeRuns()
	{
		StartRun(1);
		bool grabbableEarly = false;
		// Played to half the clock with grabbing off, recording whether a grab was ever offered.
		PlayChase(() => { grabbableEarly |= Hud.IsPounceActivated; return Hud.GameTimerRatio <= 0.5f; }, 60f, false);
		Assert.False(grabbableEarly);
		Assert.False(Belnono.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Uncatchable));

		PlayChase(() => Hud.IsPounceActivated, 40f, false);
		Assert.True(Runner.GetDistanceToBelnono() < 2.5f);
		int frames = 0;
		// Frames counted while the grab stays offered, divided by 30 for seconds.
		PlayChase(() => { frames++; return !Hud.IsPounceActivated; }, 5f, false);
		Assert.InRange(frames / 30f, 2.5f, 4f);
		Assert.True(Runner.GetDistanceToBelnono() > 4f);
	}

	// Riding with no correction, the lean reaches a side and the runner falls after the grace time:
	// one second at stage 1, none from stage 6.
	[Theory]
	[InlineData(1, 1f)]
	[InlineData(6, 0f)]
	public void RiderFallsOffAfterAGraceThatShrinksWithTheStage(int stage, float grace)
	{
		StartRun(stage);
		Until(() => Manager.IsInPlayableGamePhase(), 8f);
		// The grab command puts the runner on Belnono without chasing him.
		TutorialScreen.ProcessGameCommand(new System.Collections.Generic.List<GameFlowCommand> { GameFlowCommand.GrabBelnono });
		// Waiting first for the lean to be off both sides makes the side reached next a fresh one.
		Until(() => Hud.IsRidingTime && Hud.RideIndicatorFactor is > 0.1f and < 0.9f, 6f);
		Until(() => Hud.RideIndicatorFactor is >= 0.9999f or <= 0.0001f, 20f);
		int frames = 0;
		// Frames from reaching a side to the falling flag give the grace, with 0.1 s of slack.
		Until(() => { frames++; return Runner.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_FallingOffBelnono); }, 3f);
		Assert.InRange(frames / 30f, grace, grace + 0.1f);
		Until(() => Runner.GetCurrentState() is ChaseBelnonoMCState_Run, 3f);
	}

	[Fact]
	public void RunnerTakesOnlyTheMovesItsStateAllows()
	{
		StartRun(1);
		Until(() => Manager.IsInPlayableGamePhase(), 8f);
		Play("swipe down");
		Until(() => Runner.GetCurrentState() is ChaseBelnonoMCState_Slide, 0.3f);
		// A jump swipe during a slide is ignored.
		Play("swipe up", "frames 6");
		Assert.IsType<ChaseBelnonoMCState_Slide>(Runner.GetCurrentState());
		Until(() => Runner.GetCurrentState() is ChaseBelnonoMCState_Run, 1f);

		Play("swipe up");
		Until(() => Runner.GetCurrentState() is ChaseBelnonoMCState_Jump, 0.3f);
		// A hit during a jump is ignored; back on the ground the same hit lands.
		Play("key H", "frames 3");
		Assert.IsType<ChaseBelnonoMCState_Jump>(Runner.GetCurrentState());
		Until(() => Runner.GetCurrentState() is ChaseBelnonoMCState_Run, 2f);
		Play("key H", "frames 3");
		Assert.IsType<ChaseBelnonoMCState_HitObstacle>(Runner.GetCurrentState());

		// Swipe left: aside, then back on the line.
		Until(() => Runner.GetCurrentState() is ChaseBelnonoMCState_Run, 3f);
		Play("swipe left", "frames 15");
		float aside = Runner.ControlledObject.GetPosition().x;
		Play("seconds 1");
		// Fifteen frames after the swipe the runner is over half a unit to the left; a second
		// later within half that distance of the line.
		Assert.True(aside < -0.5f && Math.Abs(Runner.ControlledObject.GetPosition().x) < Math.Abs(aside) / 2f);
	}

	// The acceleration table runs from 20 at a standstill down to 0 at top speed.
	[Fact]
	public void RunnerPicksUpSpeedHardestFromAStandstill()
	{
		StartRun(1);
		ChaseBelnonoMC runner = Runner.ControlledObject;
		foreach ((float ratio, float acceleration) in new[] { (0f, 20f), (0.25f, 15f), (0.5f, 10f), (0.75f, 3.5f), (0.875f, 1.5f), (1f, 0f) })
		{
			// Speed set as a share of top speed: 0.5 gives an acceleration of 10, 0.875 gives 1.5.
			runner.RunSpeed = ratio * runner.TopSpeed;
			Assert.Equal(acceleration, runner.GetAcceleration(), 3);
		}
	}

	[Fact]
	public void TrackGeneratorStartsWithItsStartingBlockVariesTheOthersAndEndsOnRequest()
	{
		StartRun(1);
		var blocks = TrackGenerator.Instance.PathElementsObjects;
		// Ten blocks are built when the run starts.
		Assert.Equal(10, blocks.Count);
		Assert.Equal("Start", blocks[0].Prefab.name);
		for (int i = 1; i < blocks.Count; i++)
		{
			Assert.Contains("CA_Blocks/" + blocks[i].Prefab.name, Scenes.ChaseTrack.BlockPaths);
			// No block repeats the one before, and each starts where the previous one ends.
			Assert.NotSame(blocks[i - 1].Prefab, blocks[i].Prefab);
			Assert.Equal(blocks[i - 1].GetOutPointWorldPosition(), blocks[i].GetInPointWorldPosition());
		}
		int ended = 0;
		TrackGenerator.Instance.EndCallBack += () => ended++;
		// Asking for the end after block index 2 cuts the list to 4 blocks; the next spawn adds
		// End at index 4 and calls EndCallBack once.
		TrackGenerator.Instance.AddEndLevelAsSoonAsPossible(blocks[2], 1);
		Assert.Equal(4, blocks.Count);
		TrackGenerator.Instance.SpawnNextElement(false);
		Assert.Equal(1, ended);
		Assert.Equal("End", blocks[4].Prefab.name);
	}

	[Fact]
	public void LevelsFollowTheCumulativeScore()
	{
		Assert.Equal(0, GameManager.GetLevelByCumulativeScore(69999));
		// 70000 is level 1's threshold and 275000 level 2's.
		Assert.Equal(1, GameManager.GetLevelByCumulativeScore(70000));
		Assert.Equal(1, GameManager.GetLevelByCumulativeScore(274999));
		Assert.Equal(2, GameManager.GetLevelByCumulativeScore(275000));
		Assert.Equal(275000, GameManager.GetCumulativeScoreForLevel(2));
		GameData.Instance.AddScore(69999);
		Assert.False(Run.HasLevelledUp);
		GameData.Instance.AddScore(1);
		Assert.True(Run.HasLevelledUp && GameData.Instance.GetCurrentCharacterLevelProgression().Level == 1);
		GameData.Instance.AddScore(GameManager.GetCumulativeScoreForLevel(25));
		// Adding the score for level 25 leaves the character at level 19.
		Assert.Equal(19, GameData.Instance.GetCurrentCharacterLevelProgression().Level);
	}

	[Fact]
	public void LowBatteryDuringARunOpensThePauseMenu()
	{
		StartRun(1);
		Until(() => Manager.IsInPlayableGamePhase(), 8f);
		Play("device lowbattery", "frames 1");
		Assert.True(GameFlowManager.IsPaused() && IsOpen("PauseMenu"));
	}

	// The phone's shutdown menu and its status bar shown pause the run as low battery does; the bar hidden does not.
	[Theory]
	[InlineData("device shutdownmenu", true)]
	[InlineData("device statusbar shown", true)]
	[InlineData("device statusbar hidden", false)]
	public void TheShutdownMenuAndTheStatusBarShownPauseTheRun(string device, bool pauses)
	{
		// The Android settings are applied before the run, as the start of the game would apply
		// them.
		ManagerSingleton<AndroidSettingsManager>.Instance.ApplySettings();
		StartRun(1);
		Until(() => Manager.IsInPlayableGamePhase(), 8f);
		Play(device, "frames 1");
		Assert.Equal(pauses, GameFlowManager.IsPaused());
		Assert.Equal(pauses, IsOpen("PauseMenu"));
	}

	// Leaving from the pause menu asks for the menu scene.
	[Theory]
	[InlineData("Home", "MainMenu")]
	[InlineData("LevelSelection", "LevelSelection")]
	public void PauseMenuLeavesForTheMainMenuOrTheStageSelection(string button, string scene)
	{
		StartRun(1);
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			Play("key Escape", "frames 2", "click PauseMenu " + button, "click PopupMenuSingleton ClickOnYes", "seconds 2");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Matches("\\[Scene\\] " + scene + "|Level '" + scene + "' \\(-1\\) couldn't be loaded", log.ToString());
		// The run's spawn rules leave with it.
		Assert.Null(SimpleObjectSpawnable.CanSpawnRequest);
		Assert.Null(MultiCollectableSpawner.CanSpawnRequest);
	}

	[Fact]
	public void TiltSteersTheRideOnceTheAccelerometerIsChosenInTheSettings()
	{
		// The settings file is written before the run starts so the accelerometer choice is in
		// place when the run begins.
		using (FileStream file = File.Create(Path.Combine(DataPath, "SavedGameSettings")))
			new XmlSerializer(typeof(GameSettings)).Serialize(file, new GameSettings { UseAccelerometer = true, MusicVolume = 1f, SFXVolume = 1f });
		StartRun(1);
		Until(() => Manager.IsInPlayableGamePhase(), 8f);
		Play("tilt 0.3", "frames 2");
		Assert.True(Runner.pb_RideModeAnalog);
		// The tilt value becomes the accelerometer percent as given.
		Assert.Equal(0.3f, Runner.pf_AccelerometerXPercent);

		TutorialScreen.ProcessGameCommand(new System.Collections.Generic.List<GameFlowCommand> { GameFlowCommand.GrabBelnono });
		Until(() => Hud.IsRidingTime && Hud.RideIndicatorFactor is > 0.1f and < 0.9f, 6f);
		// Tilt 0.65 pushes the lean above 0.9, tilt -0.65 below 0.1.
		Play("tilt 0.65");
		Until(() => Hud.RideIndicatorFactor > 0.9f, 3f);
		Play("tilt -0.65");
		Until(() => Hud.RideIndicatorFactor < 0.1f, 3f);
	}
}
