/*
 * Runs the boot from its scene through the content check and download to the main menu, against a
 * server folder made in the test's save folder. Server writes the manifest and its files, and
 * Check asks for an update check, catching the result event's answer and time in the two fields.
 * Each test then drives the game with typed Play commands and reads the loaded scene, popup texts
 * and files under the save folder. NewStart clears statics, so the server address must be set
 * again after it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The start: from the boot scene through the content check and download to the main menu.
public class BootTests : GameTest
{
	/// <summary>
	/// Null until the result event fires, so "no answer yet" is told apart from a false answer.
	/// </summary>
	bool? answer;
	/// <summary>
	/// Real time of the answer, against which the six-second timeout is measured.
	/// </summary>
	float answeredAt;

	// A server folder of our own, with the manifest's lines and a file for each path but the missing ones.
	string Server(string manifest, params string[] missing)
	{
		// Manifest lines are tab-separated and the third field is the file path:
		// "LanguagePack_en\t1\tLanguagePack_en" writes a file named LanguagePack_en holding one
		// text line. Empty lines, such as the one after the last newline or an empty manifest, are
		// skipped.
		string server = Path.Combine(DataPath, "server");
		Directory.CreateDirectory(server);
		File.WriteAllText(Path.Combine(server, "manifest.txt"), manifest);
		foreach (string line in manifest.Split('\n'))
			if (line.Length > 0 && System.Array.IndexOf(missing, line.Split('\t')[2]) < 0)
				File.WriteAllText(Path.Combine(server, line.Split('\t')[2]), "Popup_ButtonOk=OK\n");
		BuildConfig_Data.Instance.AmpsServer = server;
		return server;
	}

	void Check()
	{
		// Cleared first so the assert reads this check's answer, not an earlier one; each call
		// adds a handler.
		answer = null;
		AmpsWrapper.CheckForUpdateResult += isNew => { answer = isNew; answeredAt = Time.realtimeSinceStartup; };
		ManagerSingleton<AmpsGameManager>.Instance.CheckForUpdate();
		// Two frames give the check time to run and report.
		Play("frames 2");
	}

	static string Text(string objectName)
	{
		return GameObject.Find(objectName).GetComponent<UILabel>().text;
	}

	[Fact]
	public void TheFirstStartDownloadsTheNewContentThenReachesTheMainMenu()
	{
		StandIn.LoadFirstScene(Player.BootScene);
		Play("seconds 12");
		Assert.Equal("DownloadScene", Application.loadedLevelName);
		Assert.Equal("New Content", Text("PopupMenuSingleton/Title"));

		// Console output is captured to count the loading-background log lines, and restored in
		// finally even if Play throws.
		StringWriter log = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		try
		{
			Play("click PopupMenuSingleton ClickOnYes", "seconds 12");
		}
		finally
		{
			System.Console.SetOut(console);
		}

		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The intro movie's loading screen comes while the last one still fades out: each shows the
		// loading background.
		Assert.Equal(2, log.ToString().Split("OnAssetLoaded - bundleInfo.Name : Image_Background_Loading").Length - 1);
		Assert.Equal(" Version 1.0.0", Text("Version"));
		string local = File.ReadAllText(Path.Combine(DataPath, "LocalAssetPathInfoList"));
		Assert.Contains(Path.Combine(DataPath, "amps", "LanguagePack_en"), local);
		Assert.Equal(Path.Combine(DataPath, "amps", "GeneralSettings.json"), PlayerPrefs.GetString("GeneralSettings.json"));
	}

	[Fact]
	public void TheCheckFindsNewContentUntilItIsDownloadedAndAgainWhenTheServerHasANewerPack()
	{
		string server = Server("LanguagePack_en\t1\tLanguagePack_en\tLanguagePack_en\n");
		Check();
		Assert.True(answer);
		Assert.True(ManagerSingleton<AmpsGameManager>.Instance.DownloadAsset(new List<string> { "LanguagePack_en" }));
		Play("frames 3");
		Assert.True(AmpsWrapper.Instance.IsDownloadFinished);
		Assert.True(File.Exists(Path.Combine(DataPath, "amps", "LanguagePack_en")));

		NewStart();
		// NewStart put the build config back to its first values, dropping the server address.
		BuildConfig_Data.Instance.AmpsServer = server;
		Check();
		Assert.False(answer);

		// A higher version on the server makes the downloaded pack count as new again.
		File.WriteAllText(Path.Combine(server, "manifest.txt"), "LanguagePack_en\t2\tLanguagePack_en\tLanguagePack_en\n");
		Check();
		Assert.True(answer);
	}

	[Fact]
	public void AFailedDownloadIsReportedWithARetryQuestion()
	{
		// GeneralSettings.json gets no file, so its download fails while the language pack's
		// succeeds.
		Server("LanguagePack_en\t1\tLanguagePack_en\nGeneralSettings.json\t1\tGeneralSettings.json\n", "GeneralSettings.json");
		StandIn.LoadFirstScene("DownloadScene");
		Play("frames 3", "click PopupMenuSingleton ClickOnYes", "frames 10");

		Assert.Equal("Download Failed", Text("PopupMenuSingleton/Title"));
		Assert.True(File.Exists(Path.Combine(DataPath, "amps", "LanguagePack_en")));

		Play("click PopupMenuSingleton ClickOnNo", "seconds 1.5");
		Assert.Equal("Movie", Application.loadedLevelName);
	}

	[Fact]
	public void WithoutAnAnswerTheCheckFailsAfterSixSecondsAndTheBootGoesOn()
	{
		// This folder is never created, so the check gets no answer and can only time out.
		BuildConfig_Data.Instance.AmpsServer = Path.Combine(DataPath, "nowhere");
		StandIn.LoadFirstScene(Player.BootScene);
		AmpsWrapper.CheckForUpdateResult += isNew => { answer = isNew; answeredAt = Time.realtimeSinceStartup; };
		Play("seconds 1");
		float started = AmpsWrapper.Instance.CheckForUpdateLastTime;
		Assert.True(started > 0f);
		Play("seconds 5");
		Assert.Null(answer);
		Play("seconds 1");
		Assert.False(answer);
		// The small margin allows for the frame in which the timeout is noticed.
		Assert.InRange(answeredAt - started, 6f, 6.04f);

		Play("seconds 30");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void OnlyAResumeAMinuteAfterTheLastCheckSendsPlayThroughTheContentScreen()
	{
		Server("");
		StandIn.LoadFirstScene(Player.BootScene);
		Play("seconds 20");
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// Forty-five seconds away is not yet a minute since the boot's check; ten more cross it.
		Play("background 45");
		Assert.False(ManagerSingleton<AmpsGameManager>.Instance.IsCheckForUpdateNeeded);
		Play("background 10");
		Assert.True(ManagerSingleton<AmpsGameManager>.Instance.IsCheckForUpdateNeeded);

		Play("click MainMenu Play", "seconds 2");
		Assert.Equal("DownloadScene", Application.loadedLevelName);
		Assert.Equal("PreTutorialMovie", DownloadingScreen.sNextSceneName);
	}

	[Fact]
	public void EscapeDuringTheBootQuits()
	{
		StandIn.LoadFirstScene(Player.BootScene);
		Play("seconds 1", "key Escape", "frames 2");
		Assert.True(StandIn.QuitRequested);
	}
}
