using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

// Sharing a score, signing in, the push prompt, the ads' moments and the analytics events, over the
// plain stand-ins of the social, ad, push and analytics SDKs.
public class SocialAdsTests : GameTest
{
	static ChaseBelnonoGameManager Manager => (ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance;
	static GameData.RunData Run => GameData.Instance.CurrentRunData;

	// A run at the stage ended at once as won, through the game manager's own end-of-run switches,
	// up to the tally's final result.
	static void WonRun(int stage)
	{
		StartRun(stage);
		End(true);
	}

	// As stage selection does it, once the boot has set up the sounds.
	static void StartRun(int stage)
	{
		Scenes.DevSplash.AudioTree();
		GameManager.SelectedDifficulty = stage;
		GameManager.StartGame();
		Play("seconds 2");
	}

	static void End(bool win)
	{
		Until(() => Manager.IsInPlayableGamePhase(), 8f);
		Manager.HackVictory = win;
		Manager.HackEndGame = true;
		Until(() => GameObject.Find("TallyScreen/HomeIcon") != null, 30f);
	}

	static AdManager_Data Ads => AssetBundleJSONDataLoader<AdManager_Data>.Instance;

	static int Count(string log, string text) => log.Split(text).Length - 1;

	static void Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++)
			StandIn.Frame();
		Assert.True(done());
	}

	static string Text(string path) => GameObject.Find(path).GetComponent<UILabel>().text;

	// What the game and the stand-ins print while the commands run.
	static string Output(params string[] commands)
	{
		return Output(() => Play(commands));
	}

	static string Output(Action run)
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			run();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	static bool[] Looks() => Array.ConvertAll(new[] { "FacebookLoggedIn", "FacebookLoggedOut", "TwitterLoggedIn", "TwitterLoggedOut" }, look => GameObject.Find("SettingsMenu/" + look) != null);

	GameData Saved()
	{
		using (FileStream file = File.OpenRead(Path.Combine(DataPath, "savegamedata.xml")))
			return (GameData)new XmlSerializer(typeof(GameData)).Deserialize(file);
	}

	// From the boot to the first main menu, which asks about push notifications.
	static void FirstMainMenu()
	{
		StandIn.LoadFirstScene(Player.BootScene);
		Play("seconds 12", "click PopupMenuSingleton ClickOnNo", "seconds 8");
		Assert.Equal("Notifications", Text("NativeAlert/Title"));
	}

	[Fact]
	public void TallySharesByTwitterInTheTextPopupWithinTheLengthRule()
	{
		WonRun(1);
		string tweet = $"I scored {Run.TotalScore} points on stage 1! http://share.example/twitter";
		Play("click TallyScreen Share", "click PopupShare ClickTwitter", "frames 2");
		Assert.Equal(tweet, Text("EnterTextPopup/Content"));
		Play("type EnterTextPopup/Content " + new string('a', 140), "click EnterTextPopup ClickOnYes", "frames 2");
		Assert.Equal("Your message is too long for Twitter.", Text("PopupMenuSingleton/Content"));
		string log = Output("click PopupMenuSingleton ClickOnOk", "click PopupShare ClickTwitter", "click EnterTextPopup ClickOnYes", "seconds 1");
		Assert.Contains("[Twitter] post: " + tweet, log);
		Assert.Contains("TwitterCommandComplete!", log);
	}

	[Fact]
	public void TallySharesByFacebookOnceSignedInAndByEmail()
	{
		WonRun(2);
		Prime31.FacebookAndroid.StandInFailNextLogin = true;
		string log = Output("click TallyScreen Share", "click PopupShare ClickFacebook", "frames 5");
		Assert.Contains("SocialCommandComplete!", log);
		Assert.DoesNotContain("[Facebook] dialog", log);

		log = Output("click PopupShare ClickFacebook", "seconds 1", "click PopupShare ClickEmail", "frames 2");
		string message = $"I scored {Run.TotalScore} points on stage 2!";
		Assert.Contains("[Facebook] login: StandInUser (1000)", log);
		Assert.Contains("[Facebook] dialog stream.publish: link=http://share.example/facebook, name=New high score!, description=" + message + ", caption= ,", log);
		Assert.Contains("[Email] to null, subject New high score!: " + message + " http://share.example/email", log);
	}

	// The review is asked for after a three-star win from stage 3 on, the first time only.
	[Fact]
	public void RatePromptComesOnceAfterAThreeStarWinFromStageThree()
	{
		Assert.DoesNotContain("[Review]", Output(() => WonRun(2)));
		Assert.Equal(3, Run.StarCount);
		Assert.Contains("[Review] Rate This Game", Output(() => { Play("click TallyScreen PlayNext", "seconds 2"); End(true); }));
		Assert.Equal(3, GameManager.SelectedDifficulty);
		Assert.True(Saved().Preferences.RateMeAlreadyShowed);
		Assert.DoesNotContain("[Review]", Output(() => { Play("click TallyScreen Restart", "seconds 2"); End(true); }));
		Assert.Equal(3, Run.StarCount);
	}

	// From the boot: the promoter's splash and interstitial, then on the first main menu the pre-game
	// interstitial and the banner; in a run the pause and tally banners, and on leaving a won run's
	// tally the promoter's and the post-game interstitials; back on the main menu, the banner alone.
	[Fact]
	public void AdsAreAskedForAtTheirMoments()
	{
		string boot = Output(FirstMainMenu);
		Assert.Matches("(?s)Promoter\\] Splash.*Promoter\\] Interstitial.*zone-pregame.*zone-mainmenu-banner", boot);
		Play("click NativeAlert OnPositive");
		string run = Output(() =>
		{
			GameManager.StartGame();
			Play("seconds 2");
			Until(() => Manager.IsInPlayableGamePhase(), 8f);
			Play("key Escape", "frames 2", "click PauseMenu Resume", "frames 2");
			End(true);
			Play("click TallyScreen Home", "seconds 3");
		});
		Assert.Matches("(?s)zone-pausemenu-banner.*zone-midgame.*zone-endlevel-banner.*Promoter\\] Interstitial.*zone-postgame.*Scene\\] MainMenu.*zone-mainmenu-banner", run);
		Assert.DoesNotContain("zone-pregame", run);
	}

	// Every Nth action of the pause menu asks for an ad, the first included.
	[Fact]
	public void PauseInterstitialIsAskedForOnEveryNthResumeFromTheFirst()
	{
		StartRun(1);
		Until(() => Manager.IsInPlayableGamePhase(), 8f);
		Ads.BurstlyMidGameInterstitialInterval = 2;
		int[] asked = new int[3];
		for (int i = 0; i < 3; i++)
			asked[i] = Count(Output("key Escape", "frames 2", "click PauseMenu Resume", "frames 3"), "zone-midgame");
		Assert.Equal(new[] { 1, 0, 1 }, asked);
		Assert.Equal(3, AdManager.Instance.BurstlyMidGameInterstitialShowAttemptCount);
	}

	// Only wins count, and every Nth win asks for an ad as the tally is left.
	[Fact]
	public void TallyInterstitialIsAskedForOnEveryNthWinOnly()
	{
		StartRun(1);
		Ads.BurstlyPostGameInterstitialInterval = 2;
		int[] asked = new int[4];
		bool[] wins = { true, false, true, true };
		for (int i = 0; i < 4; i++)
		{
			End(wins[i]);
			asked[i] = Count(Output("click TallyScreen Restart", "seconds 2"), "zone-postgame");
		}
		Assert.Equal(new[] { 1, 0, 0, 1 }, asked);
	}

	// After winning the last stage, with the image on in the ad data, leaving the tally shows it first.
	[Fact]
	public void FullScreenImageComesAfterWinningStageTenBeforeTheTallyIsLeft()
	{
		WonRun(10);
		Ads.FullScreenEndLevelImageEnabled = true;
		Ads.FullScreenEndLevelAndroidURL = "http://cytera.example/last-stage";
		Play("click TallyScreen Home", "seconds 1");
		Assert.NotNull(GameObject.Find("FullScreenEndLevelImageSingleton/UrlButton"));
		string log = Output("click FullScreenEndLevelImageSingleton/UrlButton OnClick", "seconds 1", "key Escape", "click FullScreenEndLevelImageSingleton Dispose", "seconds 3");
		Assert.Contains("[Web] open http://cytera.example/last-stage", log);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	// A run sends its start, then its success with the stars or its failure with the cause; leaving
	// the game sends the time it took.
	[Fact]
	public void RunsSendTheirAnalyticsEvents()
	{
		Assert.Matches("(?s)game_action .*context=Chase Belnono action=game_start type=NULL message= level=1.*action=success type=stars message=3 level=1", Output(() => WonRun(1)));
		string lost = Output(() =>
		{
			Play("click TallyScreen Restart", "seconds 2");
			Until(() => Manager.IsInPlayableGamePhase(), 8f);
			Manager.AddTime(-85f);
			Until(() => GameObject.Find("TallyScreen/HomeIcon") != null, 30f);
			Play("click TallyScreen Home", "seconds 3");
		});
		Assert.Matches("(?s)action=game_start type=restart.*action=fail type=out of time message= level=1.*timing .*location=Chase Belnono elapsed_time=", lost);
		StartRun(2);
		string quit = Output("click HUD Pause", "frames 2", "click PauseMenu Home", "click PopupMenuSingleton ClickOnYes", "seconds 3");
		Assert.Matches("(?s)action=fail type=quit message= level=2.*timing ", quit);
	}

	[Fact]
	public void MainMenuOpensTheMoreGamesPageAndTheReferralStore()
	{
		FirstMainMenu();
		Play("click NativeAlert OnPositive");
		string page = "http://cdn.gamestudio.example/monstersu/more-monsters/mu_goo_us.html";
		string log = Output("click MainMenu OnClickMoreMonsters", "seconds 1");
		Assert.Contains("[Analytics] page_view player_id=0123456789abcdef0123456789abcdef location=Customer Support page_url=" + page, log);
		Assert.Contains("[Web] open " + page, log);
		Assert.True(ManagerSingleton<WebManager>.Instance.IsActive());
		Play("key Escape", "frames 2");
		Assert.False(ManagerSingleton<WebManager>.Instance.IsActive());
		log = Output("click MainMenu OnClickMoreCytera", "seconds 1");
		Assert.Matches("(?s)ReferralStore\\] open the more games window.*ShowReferralStore True", log);
	}

	// The house banner shows once its image has come from the CDN; its tap opens its page.
	[Fact]
	public void MainMenuShowsTheHouseBannerOnceLoadedAndItsTapOpensItsPage()
	{
		FirstMainMenu();
		Play("click NativeAlert OnPositive");
		Assert.Equal("Image_CyteraBanner", GameObject.Find("CyteraBanner")?.GetComponent<UITexture>().mainTexture.name);
		string log = Output("click CyteraBannerButton OnClick", "seconds 1");
		Assert.Contains("[Analytics] page_view player_id=0123456789abcdef0123456789abcdef location=Cytera Banner page_url=http://cytera.example/games", log);
		Assert.Contains("[Web] open http://cytera.example/games", log);
	}

	// 139 characters at most; a longer text gets the length popup and is not sent.
	[Fact]
	public void TweetsOverTheLengthAreRefusedWithThePopup()
	{
		bool? sent = null;
		string log = Output(() =>
		{
			ManagerSingleton<SellariaTwitterWrapper>.Instance.PostStatusUpdate(new string('a', 140), (ok, error) => sent = ok);
			Play("frames 5");
		});
		Assert.False(sent);
		Assert.DoesNotContain("[Twitter]", log);
		Assert.Equal("Your message is too long for Twitter.", Text("PopupMenuSingleton/Content"));
		Play("click PopupMenuSingleton ClickOnOk");
		log = Output(() =>
		{
			ManagerSingleton<SellariaTwitterWrapper>.Instance.PostStatusUpdate(new string('a', 139), (ok, error) => sent = ok);
			Play("frames 10");
		});
		Assert.True(sent);
		Assert.Contains("[Twitter] post: " + new string('a', 139), log);
	}

	// Twitter's internal error 131 while signing in is asked again once; a second one counts as
	// signed in, under the login's user name.
	[Theory]
	[InlineData(1, "user_id=1000 ")]
	[InlineData(2, "user_id=StandInUser ")]
	public void TwitterInternalErrorIsAskedAgainOnceWhileSigningIn(int errors, string user)
	{
		Prime31.TwitterAndroid.StandInInternalErrors = errors;
		bool? sent = null;
		string log = Output(() =>
		{
			ManagerSingleton<SellariaTwitterWrapper>.Instance.PostStatusUpdate("Hello", (ok, error) => sent = ok);
			Play("frames 10");
		});
		Assert.True(sent);
		Assert.Equal(1, Count(log, "internal error 131, trying again"));
		Assert.Matches("(?s)user_info .*" + user + ".*\\[Twitter\\] post: Hello", log);
	}

	[Fact]
	public void ShareMessagesCarryTheScoreAndStageAndTheLinkWhenThereIsOne()
	{
		Assert.Equal("I scored 123456 points on stage 7! http://share.example/twitter", GameManager.GetShortHighScoreMessage(GameManager.Minigame.ChaseBelnono, 123456, 7, "http://share.example/twitter"));
		Assert.Equal("I scored 5 points on stage 10!", GameManager.GetHighScoreMessage(GameManager.Minigame.ChaseBelnono, 5, 10, string.Empty));
	}

	// Settings signs in to Facebook (the user's id, the publish permission) and Twitter, shows each
	// as connected, also when opened again, and signs out on the next tap. A failed Twitter sign-in
	// is told in an alert.
	[Fact]
	public void SettingsConnectsAndDisconnectsFacebookAndTwitter()
	{
		FirstMainMenu();
		Play("click NativeAlert OnPositive", "click MainMenu OnSettingsClicked", "seconds 3");
		Prime31.TwitterAndroid.StandInFailNextLogin = true;
		Play("click SettingsMenu OnTwitterClick", "frames 5");
		Assert.Equal("Your message could not be posted. Please try again later.", Text("NativeAlert/Message"));
		Play("click NativeAlert OnPositive");
		string log = Output("click SettingsMenu OnFacebookClick", "seconds 1", "click SettingsMenu OnTwitterClick", "seconds 1");
		Assert.Matches("(?s)user_id=1000 user_id_domain=Facebook.*FacebookCommandComplete.*user_id=1000 user_id_domain=Twitter.*TwitterCommandComplete", log);
		Play("click SettingsMenu OnBackClicked", "seconds 3", "click MainMenu OnSettingsClicked", "seconds 3");
		Assert.Equal(new[] { true, false, true, false }, Looks());
		Play("click SettingsMenu OnFacebookClick", "click SettingsMenu OnTwitterClick");
		Assert.Equal(new[] { false, true, false, true }, Looks());
	}

	// The OK answer is MenusTests'; the other answers turn notifications off, and are saved too. The
	// back key cancels the alert and does not reach the main menu, which would ask to quit.
	[Theory]
	[InlineData("click NativeAlert OnNegative")]
	[InlineData("key Escape")]
	public void PushPromptRefusedOrCancelledTurnsNotificationsOffAndIsSaved(string answer)
	{
		FirstMainMenu();
		string log = Output(answer, "frames 3");
		Assert.Contains("[Push] disabled", log);
		Assert.Null(GameObject.Find("PopupMenuSingleton"));
		GameData.PlayerPreferences saved = Saved().Preferences;
		Assert.True(saved.PushNotificationPromptAlreadyShown && !saved.ArePushNotificationsEnabled);
	}
}
