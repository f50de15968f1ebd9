using System.IO;
using UnityEngine;
using Xunit;

// The rules the boot and the menus rest on: tuning files, texts, the volume tree and the choice of a
// bundle variant, fed as the content service delivers them.
public class BootAndMenuRulesTests : GameTest
{
	// A content server of our own for the AMPS bridge, serving files (name, file, content), before
	// the boot's content manager starts (it loads the tuning data).
	void Serve(params string[] files)
	{
		string server = Path.Combine(DataPath, "server");
		Directory.CreateDirectory(server);
		string manifest = "";
		for (int i = 0; i < files.Length; i += 3)
		{
			File.WriteAllText(Path.Combine(server, files[i + 1]), files[i + 2]);
			manifest += files[i] + "\t1\t" + files[i + 1] + "\n";
		}
		File.WriteAllText(Path.Combine(server, "manifest.txt"), manifest);
		BuildConfig_Data.Instance.AmpsServer = server;
		AmpsGameManager.Instantiate();
	}

	static void Download()
	{
		AmpsGameManager.Instance.DownloadAssets();
		StandIn.RunFrames(8);
	}

	[Fact]
	public void ADeliveredTuningFileWinsOverTheShippedOneAndKeepsTheDefaults()
	{
		Serve("MainCharacterSettings.json", "MainCharacterSettings.json", "{ \"StrafeDistance\": 5, \"AccelerationValues\": [ { \"Speed\": 0, \"Acceleration\": 7 } ] }");
		Assert.Equal(0.5f, Belnono_Data.Instance.AccelerationPercent);
		Assert.Equal(2f, ChaseBelnonoMC_Data.Instance.StrafeDistance);
		Assert.Equal(5, ChaseBelnonoMC_Data.Instance.AccelerationValues.Length);

		Download();
		ChaseBelnonoMC_Data data = ChaseBelnonoMC_Data.Instance;
		Assert.Equal(5f, data.StrafeDistance);
		Assert.Equal(7f, Assert.Single(data.AccelerationValues).Acceleration);
		Assert.Equal(0.55f, data.SlideTime);
		Assert.Equal(0f, data.MinScorePerSecond);
		Assert.Equal(0.5f, Belnono_Data.Instance.AccelerationPercent);

		NewStart();
		Assert.Equal(5f, ChaseBelnonoMC_Data.Instance.StrafeDistance);
		Assert.Equal(2.5f, ChaseBelnonoMC_Data.Instance.DistanceFromBelnonoForPounce);
	}

	static T Label<T>(string key) where T : SellariaLocalize
	{
		GameObject go = new GameObject(key);
		go.AddComponent<UILabel>();
		T localize = go.AddComponent<T>();
		localize.key = key;
		return localize;
	}

	[Fact]
	public void AMissingTextShowsItsKeyUntilALanguagePackBringsIt()
	{
		Serve("LanguagePack_en", "LanguagePack_en.txt", "CA_Message_Stage=Level {0}\nTutorial_Hello=Hello\n");
		UILabel version = Label<VersionNumberString>("CA_Message_Stage").GetComponent<UILabel>();
		SellariaLocalize hello = Label<SellariaLocalize>("Tutorial_Hello");
		StandIn.Frame();
		Assert.Equal(" Stage 1.0.0", version.text);
		Assert.Equal("Tutorial_Hello", hello.GetComponent<UILabel>().text);

		// The pack arrives with the content and is read over the shipped texts.
		Download();
		hello.Key = "Tutorial_Hello";
		Assert.Equal("Hello", hello.GetComponent<UILabel>().text);
		Assert.Equal("OK", SellariaLocalization.Instance.GetValue("Popup_ButtonOk"));
		version.GetComponent<VersionNumberString>().Localize();
		Assert.Equal(" Level 1.0.0", version.text);
	}

	static AudioSource Sound(Transform root, string group, string clip)
	{
		Transform parent = root;
		foreach (string name in group.Split('/'))
		{
			Transform child = parent.Find(name);
			if (child == null)
			{
				child = new GameObject(name).transform;
				child.parent = parent;
			}
			parent = child;
		}
		AudioSource source = parent.gameObject.AddComponent<AudioSource>();
		source.clip = AudioClip.Create(clip, 44100, 1, 44100, false, false);
		source.loop = true;
		source.playOnAwake = false;
		return source;
	}

	[Fact]
	public void VolumesAreClampedAndMultipliedDownTheTree()
	{
		GameObject root = new GameObject("AudioManager");
		root.SetActive(false);
		Sound(root.transform, "Music/Menu", "Theme").volume = 0.8f;
		Sound(root.transform, "SFX/UI", "Click");
		AudioManager audio = root.AddComponent<AudioManager>();
		root.SetActive(true);
		Assert.Same(audio, ManagerSingleton<AudioManager>.Instance);

		audio.MusicVolume = 0.5f;
		audio.SFXVolume = 1.5f;
		audio.PlayMusic("Music.Menu.Theme", true, false);
		AudioSource music = audio.GetAudioSample("Music.Menu.Theme").Source;
		AudioSource click = audio.GetAudioSample("SFX.UI.Click").Source;
		audio.GetAudioSample("SFX.UI.Click").Play();
		StandIn.Frame();
		Assert.True(music.isPlaying);
		Assert.Equal(0.4f, music.volume, 4);
		Assert.Equal(1f, click.volume, 4);

		// The pause menu silences everything; its effects factor touches nothing but the effects.
		audio.SetVolumeFactorForPause(0f);
		Assert.Equal(0f, music.volume);
		Assert.Equal(0f, click.volume);
		audio.SetVolumeFactorForPause(1f);
		audio.SFXVolume = 0.6f;
		audio.SFXVolumeForPause = 0.5f;
		Assert.Equal(0.4f, music.volume, 4);
		Assert.Equal(0.3f, click.volume, 4);
		audio.MusicVolume = -1f;
		Assert.Equal(0f, music.volume);
		audio.MusicVolume = 1f;

		// Faded out over a second, the music stops; played again, it comes back.
		audio.FadeMusic(true);
		StandIn.RunSeconds(1.2f);
		Assert.False(music.isPlaying);
		audio.PlayMusic("Music.Menu.Theme", true, false);
		StandIn.Frame();
		Assert.True(music.isPlaying);
		Assert.Equal(0.8f, music.volume, 4);

		// A sound's own component fades it in from silence, and out until it stops.
		AudioSample sample = new GameObject("Sample").AddComponent<AudioSample>();
		sample.Path = "SFX.UI.Click";
		sample.FadeIn(0f, 1f);
		StandIn.RunSeconds(0.5f);
		Assert.True(sample.IsPlaying());
		sample.FadeOut(0.5f);
		StandIn.RunSeconds(1f);
		Assert.False(sample.IsPlaying());
	}

	[Fact]
	public void TheBundleVariantIsChosenByTheDevicesTags()
	{
		Serve("Atlas_Menu", "Atlas_Menu+hd.3.unity3d", "hd", "Atlas_Menu", "Atlas_Menu+en.3.unity3d", "en",
			"Atlas_Menu", "Atlas_Menu+1136x640.3.unity3d", "res");
		CDNBundleManager.Instance.Initialize();
		Download();

		// The boot takes the device for a retina 1136x640 one.
		BundleLibrary library = BundleLibrary.Instance;
		Assert.Equal("Atlas_Menu+hd", library.GetBundleInfo("Atlas_Menu").Name);
		BundleConfig.Instance.CurrentRetinaDisplay = false;
		Assert.Equal("Atlas_Menu+en", library.GetBundleInfo("Atlas_Menu").Name);
		BundleConfig.Instance.CurrentLanguage = Locales.Code.fr;
		Assert.Equal("Atlas_Menu+1136x640", library.GetBundleInfo("Atlas_Menu").Name);
		Assert.Equal("Atlas_Menu+hd", library.GetBundleInfo("Atlas_Menu+hd").Name);
		Assert.Null(library.GetBundleInfo("Atlas_Other"));

		// The variants on the device are known again on the next start.
		NewStart();
		BundleInfo english = BundleLibrary.Instance.GetBundleInfo("Atlas_Menu");
		Assert.Equal("Atlas_Menu+en", english.Name);
		Assert.True(english.HasLocalBundle);
		Assert.Equal(3, english.LocalVersion);
	}
}
