/*
 * Drives the game through its menus with scripted player commands (clicks, keys, swipes, slider
 * moves, waits in seconds or frames) and checks the loaded scene, the visible UI and the XML files
 * written under DataPath. The helpers build on one another: ToMainMenu boots to the main menu,
 * ToStageSelection and ToSettings go one screen further, and SaveWithUnlocked writes a save before
 * the boot so that the menus read it. A save is read only on the next start, so it must be written
 * and followed by NewStart before ToMainMenu runs.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// The menus: the main menu, stage selection, game setup, settings and about screens, with the save
// and settings files.
public class MenusTests : GameTest
{
	/// <summary>
	/// Scene name of the chase minigame's run, used to tell that a run has started.
	/// </summary>
	const string Chase = "ChaseBelnono_GameplaySetup";

	/// <summary>
	/// The settings file whose XML text the settings tests read directly.
	/// </summary>
	string SettingsFile => Path.Combine(DataPath, "SavedGameSettings");
	/// <summary>
	/// Expression-bodied, so each access looks the menu up again in whatever scene is loaded then.
	/// </summary>
	static GameSetupMenu Setup => Find<GameSetupMenu>();
	static LevelCapsule[] Capsules => All<LevelCapsule>();

	// A start from the boot with nothing new on the content server, to the main menu.
	void ToMainMenu()
	{
		// The server directory and its empty manifest must exist, and AmpsServer must point at it,
		// before the boot scene loads and checks for content.
		string server = Path.Combine(DataPath, "server");
		Directory.CreateDirectory(server);
		File.WriteAllText(Path.Combine(server, "manifest.txt"), "");
		BuildConfig_Data.Instance.AmpsServer = server;
		StandIn.LoadFirstScene(Player.BootScene);
		// Twenty seconds covers the boot; if the main menu is not loaded by then, the assert
		// fails.
		Play("seconds 20");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	// A save with the first stages unlocked, read by the next start.
	static void SaveWithUnlocked(int stages)
	{
		// In the capsule test below, a value of 3 leaves stages 1 to 3 open and stage 4 locked.
		GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0] = stages;
		GameData.Save();
		NewStart();
	}

	void ToStageSelection(int unlocked)
	{
		SaveWithUnlocked(unlocked);
		ToMainMenu();
		// A save that already has stages unlocked reaches the main menu with the push alert open,
		// so it is answered before Play is clicked.
		Play("click NativeAlert OnPositive", "click MainMenu Play", "seconds 3");
		Assert.Equal("LevelSelection", Application.loadedLevelName);
	}

	void ToSettings()
	{
		ToMainMenu();
		Play("click NativeAlert OnPositive", "click MainMenu OnSettingsClicked", "seconds 3");
		Assert.Equal("Settings", Application.loadedLevelName);
	}

	/// <summary>
	/// The &amp;&amp; short-circuits, so the cast to the chase manager happens only once the chase
	/// scene is loaded.
	/// </summary>
	static bool TutorialRun => Application.loadedLevelName == Chase && ((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsTutorialLevel;

	/// <summary>
	/// GameObject.Find returns null for a missing or inactive object, so these helpers throw
	/// instead of returning a default.
	/// </summary>
	static float Slider(string objectName)
	{
		return GameObject.Find(objectName).GetComponent<UISlider>().sliderValue;
	}

	static string Text(string objectName)
	{
		return GameObject.Find(objectName).GetComponent<UILabel>().text;
	}

	[Fact]
	public void ANewSavePlaysTheTutorialMovieThenStartsTheTutorialRun()
	{
		ToMainMenu();
		// No stages are unlocked, so Play leads to the tutorial movie instead of stage selection.
		Play("click MainMenu Play", "frames 40");
		Assert.Equal("PreTutorialMovie", Application.loadedLevelName);
		Play("seconds 3");
		Assert.True(TutorialRun);
		// A tutorial reached from the main menu's first play is not flagged as coming from the
		// menu, unlike the replay from the info popup.
		Assert.False(ChaseBelnonoGameManager.IsTutorialFromMenu);
	}

	[Fact]
	public void AnUnlockedStageStartsARunAtItsDifficultyAndALockedOneShowsThePopup()
	{
		ToStageSelection(3);
		// With 3 unlocked, capsule #5 is locked and opens the popup, while #2 starts difficulty 2.
		Play("click LevelCapsule(Clone)#5 OnButtonClick");
		Assert.Equal("Locked", Text("PopupMenuSingleton/Title"));
		Play("click PopupMenuSingleton ClickOnOk", "click LevelCapsule(Clone)#2 OnButtonClick");
		// Once a stage starts, a locked one no longer answers.
		Play("click LevelCapsule(Clone)#5 OnButtonClick");
		Assert.False(PopupMenu.PopupActive);
		Play("seconds 2");
		Assert.Equal(Chase, Application.loadedLevelName);
		Assert.Equal(2, GameManager.SelectedDifficulty);
	}

	[Fact]
	public void TheInfoPagesTurnAndEscapeClosesThemBeforeLeavingStageSelection()
	{
		ToStageSelection(1);
		// The swipe turns one page and NextPage another, so page 1 becomes page 3; PreviousPage
		// then brings back page 2.
		Play("key I", "frames 2");
		Assert.True(GameObject.Find("PopupInfoSingleton/Pages/Page1").activeSelf);
		Play("swipe left", "frames 3", "click PopupInfoSingleton NextPage");
		Assert.True(GameObject.Find("PopupInfoSingleton/Pages/Page3").activeSelf);
		Play("click PopupInfoSingleton PreviousPage");
		Assert.True(GameObject.Find("PopupInfoSingleton/Pages/Page2").activeSelf);

		// The first Escape only closes the popup; a second one is needed to leave stage selection.
		Play("key Escape", "seconds 2");
		Assert.Null(GameObject.Find("PopupInfoSingleton"));
		Assert.Equal("LevelSelection", Application.loadedLevelName);
		Play("key Escape", "seconds 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TheIntroWatchedAgainComesBackToStageSelectionWithTheInfoPopupOpen()
	{
		ToStageSelection(1);
		Play("click LevelSelect OnInfoButtonClicked", "click PopupInfoSingleton OnWatchIntroClick", "seconds 2");
		Assert.Equal("PreTutorialMovie", Application.loadedLevelName);
		Play("seconds 4");
		Assert.Equal("LevelSelection", Application.loadedLevelName);
		Assert.True(GameObject.Find("PopupInfoSingleton/Pages/Page1").activeSelf);
	}

	[Fact]
	public void TheTutorialReplayedFromTheInfoPopupStartsTheTutorialRun()
	{
		ToStageSelection(4);
		Play("click LevelSelect OnInfoButtonClicked", "click PopupInfoSingleton OnReplayTutorialClick", "seconds 2");
		Assert.True(TutorialRun);
		Assert.True(ChaseBelnonoGameManager.IsTutorialFromMenu);
	}

	[Fact]
	public void GameSetupStartsTheChosenMinigameWithTheChosenCharacterAndDifficulty()
	{
		ToMainMenu();
		// From a new save the setup starts at difficulty 0 and can't rise until the debug toggle
		// unlocks every difficulty; two increases then give 2, and one NextCharacter gives Sulley.
		Play("click MainMenu ToxicityChallenge", "frames 3");
		Assert.Equal("GameSetup", Application.loadedLevelName);
		Play("click GameSetupMenu NextCharacter", "click GameSetupMenu ShowDebugMenu", "click GameSetupMenu ToggleUnlockAllDifficulties",
			"click GameSetupMenu IncreaseDifficulty", "click GameSetupMenu IncreaseDifficulty", "click GameSetupMenu StartGame", "seconds 3");

		Assert.Equal("ToxicityChallenge_GameplaySetup", Application.loadedLevelName);
		Assert.Equal(2, GameManager.SelectedDifficulty);
		Assert.Equal(GameManager.Characters.Sulley, GameManager.SelectedCharacter);
	}

	[Fact]
	public void TheMusicSliderReachesTheAudioAndTheFileAndIsReadBackOnTheNextStartWhereResetPutsItBack()
	{
		ToSettings();
		// Both the audio volume and the file are checked right after the slide, before the screen
		// is left.
		Play("slide SliderMusic 0.3", "slide SliderSound 0.6");
		Assert.Equal(0.3f, ManagerSingleton<AudioManager>.Instance.MusicVolume);
		Assert.Contains("<MusicVolume>0.3</MusicVolume>", File.ReadAllText(SettingsFile));
		Play("click SettingsMenu OnBackClicked", "seconds 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);

		NewStart();
		ToSettings();
		Assert.Equal(0.3f, ManagerSingleton<AudioManager>.Instance.MusicVolume);
		Assert.Equal(0.3f, Slider("SliderMusic"));
		// Reset sets both sliders back to 1 and writes 1 to the file at once.
		Play("click SettingsMenu OnResetClicked");
		Assert.Equal(1f, Slider("SliderSound"));
		string saved = File.ReadAllText(SettingsFile);
		Assert.Contains("<MusicVolume>1</MusicVolume>", saved);
		Assert.Contains("<SFXVolume>1</SFXVolume>", saved);
	}

	[Fact]
	public void TheSwitchesTurnSubtitlesAndTiltOnAndShowIt()
	{
		ToSettings();
		// Subtitles start off; the switch changes the label, while tilt swaps which sprite is
		// active, and Find sees only the active one.
		Assert.Equal("Off", Text("SliderSubtitles/State"));
		Play("slide SliderSubtitles 1", "slide SliderAccelerometer 1");
		Assert.Equal("On", Text("SliderSubtitles/State"));
		Assert.NotNull(GameObject.Find("SliderAccelerometer/SpriteOn"));
		Assert.Null(GameObject.Find("SliderAccelerometer/SpriteOff"));
		string saved = File.ReadAllText(SettingsFile);
		Assert.Contains("<EnableSubtitles>true</EnableSubtitles>", saved);
		Assert.Contains("<UseAccelerometer>true</UseAccelerometer>", saved);
	}

	[Fact]
	public void AboutOpensItsPagesAndEscapeClosesThePageBeforeGoingBack()
	{
		ToSettings();
		Play("click SettingsMenu OnInfoClicked", "seconds 3");
		Assert.Equal("About", Application.loadedLevelName);
		// The label is built from the running engine's version.
		Assert.Equal("Created with Unity " + Application.unityVersion, Text("CreatedWithUnity"));

		Play("click AboutMenu OnClickCustomerSupport", "seconds 0.5");
		Assert.Equal("http://support.studio.example/", ManagerSingleton<WebManager>.Instance.URL);
		// Escape closes the open web page but stays on the About screen; below, the first Escape
		// closes the page and the second leaves About.
		Play("key Escape", "frames 2");
		Assert.False(ManagerSingleton<WebManager>.Instance.WebViewIsOpen);
		Play("click AboutMenu OnClickVisitUs", "seconds 0.5");
		Assert.Equal("http://home.studio.example/index", ManagerSingleton<WebManager>.Instance.URL);
		Play("key Escape", "frames 2", "key Escape", "seconds 3");
		Assert.Equal("Settings", Application.loadedLevelName);
	}

	[Fact]
	public void TheRoomButtonsMoveTheCameraAndShowThatRoom()
	{
		ToMainMenu();
		Play("click MainMenu GotoBasement", "seconds 1");
		// The basement puts the camera 10 units down and the second floor 10 up; only the current
		// room's UI is active.
		Assert.Equal(new Vector3(0f, -10f, 0f), GameObject.Find("MainCamera").transform.position);
		Assert.NotNull(GameObject.Find("MainMenu/BasementUI"));
		Assert.Null(GameObject.Find("MainMenu/LivingRoomUI"));
		Play("click MainMenu GotoSecondFloor", "seconds 1");
		Assert.Equal(new Vector3(0f, 10f, 0f), GameObject.Find("MainCamera").transform.position);
		Assert.NotNull(GameObject.Find("MainMenu/BedRoomUI"));
	}

	[Fact]
	public void ThePushPromptIsAskedOnTheFirstVisitOnlyAndItsAnswerIsSaved()
	{
		ToMainMenu();
		Play("click NativeAlert OnPositive");
		// The answer is written to the save file at once; the next start then finds the prompt
		// already shown and skips it.
		Assert.Contains("<ArePushNotificationsEnabled>true</ArePushNotificationsEnabled>", File.ReadAllText(Path.Combine(DataPath, "savegamedata.xml")));
		NewStart();
		ToMainMenu();
		Assert.Null(GameObject.Find("NativeAlert"));
	}

	// The kill ends the process it runs in, so the player runs as a child.
	[Fact]
	public void EscapeThenYesQuitsTheGame()
	{
		// The player assembly is started through dotnet with its commands on standard input, and
		// GAME_DATA_PATH gives it the same data directory.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Player).Assembly.Location + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		start.Environment["GAME_DATA_PATH"] = DataPath;
		using (Process player = Process.Start(start))
		{
			// Each "No" keeps the popup, which the next back key opens again.
			string no = "key Escape\nframes 2\nclick PopupMenuSingleton ClickOnNo\nseconds 2\n";
			// The script waits out the boot, declines the first popup, accepts the push alert,
			// twice says No to quitting, then says Yes; "show" comes after the quit and may never
			// run.
			player.StandardInput.Write("seconds 12\nclick PopupMenuSingleton ClickOnNo\nseconds 12\nclick NativeAlert OnPositive\n" + no + no + "key Escape\nframes 2\n"
				+ "click PopupMenuSingleton ClickOnYes\nframes 5\nshow\n");
			player.StandardInput.Close();
			// Reading all output before WaitForExit keeps a full output buffer from blocking the
			// child.
			string output = player.StandardOutput.ReadToEnd();
			player.WaitForExit();
			Assert.Contains("[Scene] MainMenu", output);
			// The quit must print app_end last, with nothing after it.
			Assert.EndsWith("[Analytics] app_end", output.TrimEnd());
			Assert.Equal(137, player.ExitCode);
		}
	}

	[Fact]
	public void CapsulesShowLockedNewAndPlayedStagesAndTheDebugUnlockOpensThemAll()
	{
		// This progress is set before ToStageSelection saves GameData, so it reaches the save:
		// LevelData[1] with 3 stars shows on capsule 0 as finished and LevelData[2] with 1 star on
		// capsule 1 as played, with one filled star of three.
		GameData.PlayerData data = GameData.Instance.CurrentPlayerData;
		data.RunsBestData[0].LevelData[1].Played = true;
		data.RunsBestData[0].LevelData[1].StarCount = 3;
		data.RunsBestData[0].LevelData[2].Played = true;
		data.RunsBestData[0].LevelData[2].StarCount = 1;
		ToStageSelection(3);
		// One frame lets the capsules set their sprites.
		Play("frames 1");

		LevelCapsule[] c = Capsules;
		Assert.Equal(10, c.Length);
		Assert.Equal(new[] { "Capsule_Finished", "Capsule_Played", "Capsule_New", "Capsule_Locked" },
			new[] { c[0].BackGround.spriteName, c[1].BackGround.spriteName, c[2].BackGround.spriteName, c[9].BackGround.spriteName });
		Assert.Equal(new[] { "Star_Filled", "Star_Empty", "Star_Empty" }, c[1].StarSprites.ConvertAll(s => s.spriteName).ToArray());
		Assert.Equal(LevelCapsule.StateType.Locked, c[3].CurrentState);

		Play("click LevelSelect ToggleUnlockAllDifficulties", "frames 1");
		Assert.DoesNotContain(Capsules, k => k.CurrentState == LevelCapsule.StateType.Locked);
		// With all unlocked, capsule #10 starts difficulty 10.
		Play("click LevelCapsule(Clone)#10 OnButtonClick");
		Assert.Equal(10, GameManager.SelectedDifficulty);
	}

	[Fact]
	public void TheDebugMenuOfADebugBuildRaisesThePlayerLevelByOneAndNotBelowTheFirst()
	{
		SaveWithUnlocked(1);
		ToMainMenu();
		// The debug flag is set after the boot but before stage selection loads, which is when it
		// is read.
		BuildConfig_Data.Instance.LevelSelectDebugMenu = true;
		Play("click MainMenu Play", "seconds 3");
		Assert.True(GameObject.Find("DebugMenuButtonOn") != null && GameObject.Find("DebugMenuObject") == null);

		Play("click LevelSelect ShowDebugMenu", "click DebugMenuObject IncreasePlayerLevel", "frames 1");
		// The level is stored from 0 and shown from 1: level 1 reads "2", and two decreases from 1
		// stop at 0, shown as "1".
		Assert.Equal(1, GameData.Instance.GetCurrentCharacterLevelProgression().Level);
		Assert.Equal("2", Text("PlayerLevel"));
		Play("click DebugMenuObject DecreasePlayerLevel", "click DebugMenuObject DecreasePlayerLevel", "frames 1");
		Assert.Equal(0, GameData.Instance.GetCurrentCharacterLevelProgression().Level);
		Assert.Equal("1", Text("PlayerLevel"));
	}

	// Heard once a stage is picked, before its run: the run pauses as soon as it can.
	[Fact]
	public void LowBatteryAfterAStageIsPickedPausesItsRun()
	{
		ToStageSelection(1);
		// The low-battery event comes before the run's scene loads; ten seconds later the run is
		// open and paused.
		Play("click LevelCapsule(Clone)#1 OnButtonClick", "device lowbattery", "seconds 10");
		Assert.Equal(Chase, Application.loadedLevelName);
		Assert.True(GameFlowManager.IsPaused() && GameObject.Find("PauseMenu").GetComponent<UIWindow>().IsOpenedOrOpening);
	}

	[Fact]
	public void APhoneInTheQualityTableGetsTheHighestQualityLevel()
	{
		// The model is set before the boot so that the quality is chosen from it; the highest
		// level is the last index of QualitySettings.names.
		Play("device model LGE Nexus 5");
		ToMainMenu();
		Assert.Equal(QualitySettings.names.Length - 1, QualitySettings.GetQualityLevel());
	}

	// A phone is found in the table whatever the case; one that is not gets the lowest level.
	[Fact]
	public void TheQualityTableIgnoresCaseAndGivesOtherPhonesTheLowestLevel()
	{
		// Here the quality manager is asked directly, with no boot.
		Play("device model lge NEXUS 5");
		Assert.Equal(QualitySettings.names.Length - 1, QualityManager.Instance.GetQualityForCurrentDevice());
		Play("device model samsung GT-I9300");
		Assert.Equal(0, QualityManager.Instance.GetQualityForCurrentDevice());
	}

	[Fact]
	public void GameSetupKeepsTheDifficultyWithinTheUnlockedStagesAndTurnsCharactersOnASidewaysSwipeOnly()
	{
		SaveWithUnlocked(3);
		ToMainMenu();
		Play("click MainMenu AvoidTheParent", "frames 3");
		// With 3 unlocked, setup starts at 3 with four bubbles for 0 to 3; an increase stays at 3
		// and four decreases stop at 0.
		Assert.Equal(3, Setup.SelectedDifficulty);
		Assert.Equal(4, All<DifficultyBubble>().Length);
		Play("click GameSetupMenu IncreaseDifficulty");
		Assert.Equal(3, Setup.SelectedDifficulty);
		Play("click GameSetupMenu DecreaseDifficulty", "click GameSetupMenu DecreaseDifficulty", "click GameSetupMenu DecreaseDifficulty",
			"click GameSetupMenu DecreaseDifficulty");
		Assert.Equal(0, Setup.SelectedDifficulty);
		// Bubble #3 picks difficulty 2, so bubble #n is difficulty n - 1.
		Play("click DifficultyBubble(Clone)#3 OnClick");
		Assert.Equal(2, Setup.SelectedDifficulty);

		Play("click GameSetupMenu ToggleUnlockAllDifficulties", "frames 1");
		Assert.Equal(11, All<DifficultyBubble>().Length);
		// Bubble #9 picks 8; turning unlock-all off brings the choice back within the unlocked
		// stages, to 3.
		Play("click DifficultyBubble(Clone)#9 OnClick", "click GameSetupMenu ToggleUnlockAllDifficulties", "frames 1");
		Assert.Equal(3, Setup.SelectedDifficulty);
		Assert.Equal(4, All<DifficultyBubble>().Length);

		// An upward swipe keeps Mike; only left and right change the character.
		Play("swipe up", "frames 3");
		Assert.Equal("Mike", Text("CharacterName"));
		Play("swipe left", "frames 3");
		Assert.Equal("Sulley", Text("CharacterName"));
		Play("swipe right", "frames 3");
		Assert.Equal("Mike", Text("CharacterName"));
	}

	[Fact]
	public void TheSettingsFileIsReadBackWithDefaultsForWhatItLacksAndACorruptOneGivesTheDefaults()
	{
		// Only music and subtitles are given; the rest take defaults of 1 for sound, 0 for tilt
		// and 0.5 for its sensitivity, and the file is rewritten with them filled in.
		File.WriteAllText(SettingsFile, "<?xml version=\"1.0\"?><GameSettings><MusicVolume>0.3</MusicVolume><EnableSubtitles>true</EnableSubtitles></GameSettings>");
		ToSettings();
		Assert.Equal(new[] { 0.3f, 1f, 1f, 0f, 0.5f }, new[] { Slider("SliderMusic"), Slider("SliderSound"), Slider("SliderSubtitles"),
			Slider("SliderAccelerometer"), Slider("SliderAccelerometerSensitivity") });
		Assert.Equal(0.3f, ManagerSingleton<AudioManager>.Instance.MusicVolume);
		Assert.Contains("<SFXVolume>1</SFXVolume>", File.ReadAllText(SettingsFile));

		NewStart();
		// The broken file is written after NewStart so that the next boot reads it.
		File.WriteAllText(SettingsFile, "<GameSettings><MusicVolume>");
		ToSettings();
		Assert.Equal(1f, Slider("SliderMusic"));
		Assert.Equal(0f, Slider("SliderSubtitles"));
	}

	[Fact]
	public void TheSaveFileRoundTripsAndANewOrCorruptOneGivesTheDefaults()
	{
		GameData fresh = GameData.Instance;
		// A fresh save has six minigames, 11 levels of best data for each, two progression entries
		// and no preferences.
		Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, fresh.CurrentPlayerData.MiniGamesUnlockDifficultyLevel);
		Assert.Equal(6, fresh.CurrentPlayerData.RunsBestData.Count);
		Assert.Equal(11, fresh.CurrentPlayerData.RunsBestData[5].LevelData.Count);
		Assert.Equal(2, fresh.CharacterLevelProgressionTable.Count);
		Assert.Null(fresh.Preferences);

		fresh.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0] = 4;
		fresh.CurrentPlayerData.CurrentCharacter = GameManager.Characters.Sulley;
		fresh.CurrentPlayerData.RunsBestData[0].LevelData[3].StarCount = 2;
		fresh.CharacterLevelProgressionTable[1].CumulativeScore = 80000.5f;
		fresh.Preferences = new GameData.PlayerPreferences { PushNotificationPromptAlreadyShown = true };
		GameData.Save();
		NewStart();

		GameData read = GameData.Instance;
		Assert.Equal(4, read.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0]);
		Assert.Equal(6, read.CurrentPlayerData.MiniGamesUnlockDifficultyLevel.Count);
		Assert.Equal(GameManager.Characters.Sulley, read.CurrentPlayerData.CurrentCharacter);
		Assert.Equal(2, read.CurrentPlayerData.RunsBestData[0].LevelData[3].StarCount);
		Assert.Equal(11, read.CurrentPlayerData.RunsBestData[0].LevelData.Count);
		// With Sulley as the current character, entry 1 of the table is the one read back.
		Assert.Equal(80000.5f, read.GetCurrentCharacterLevelProgression().CumulativeScore);
		Assert.True(read.Preferences.PushNotificationPromptAlreadyShown);

		NewStart();
		// The broken save is written after NewStart and before GameData.Instance is next read, so
		// that read gets the defaults.
		File.WriteAllText(Path.Combine(DataPath, "savegamedata.xml"), "<GameData><CurrentPlayerData>");
		Assert.Equal(0, GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0]);
	}
}
