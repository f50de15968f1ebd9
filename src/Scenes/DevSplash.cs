using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The boot scene: the splash with its two promoter ads, the splash panel kept over the next
	/// scene, the push bridge, and the audio tree that lives for the whole run.
	/// </summary>
	public static class DevSplash
	{
		// Every sound the code names; the last segment is the clip of an AudioSource on the group
		// object of the segments before it.
		static readonly string[] Sounds =
		{
			"Music.Menu.MU_MonsU_MainMenu",
			"Music.Game.Run.MU_ChaseBelnono_Loop",
			"Music.Game.Win.MU_MonsU_Victory_Jingle",
			"Music.Game.Lose.MU_MonsU_Fail_Jingle",
			"SFX.UI.GameManager.TimerTick.FX_UI_Timer_01",
			"SFX.UI.GameManager.TimerOut",
			"SFX.UI.GameManager.GotHim",
			"SFX.UI.Display.RidingBelnonoScoreEffect",
			"SFX.UI.Tally.NumberFlip",
			"SFX.UI.Tally.StarPop",
			"SFX.UI.Tally.XPBar",
			"SFX.UI.Tally.HighScore",
			"SFX.UI.Settings.FX_UI_Slider_Down",
			"SFX.UI.Settings.FX_UI_Slider_Up",
			"SFX.UI.Settings.FX_UI_Slider_Slide",
		};

		static readonly string[] LoopingSounds = { "Music.Menu.MU_MonsU_MainMenu", "Music.Game.Run.MU_ChaseBelnono_Loop" };

		public static void Build()
		{
			GameObject splash = new GameObject("DevSplash");
			global::DevSplash devSplash = splash.AddComponent<global::DevSplash>();
			Inspector.Set(devSplash, "_sceneToLoad", "DownloadScene");
			devSplash.ELVOFENPromoterSponsor = Promoter("PromoterSponsor", ELVOFENPromoterBinding.AdType.Splash);
			devSplash.ELVOFENPromoterStartInterstitial = Promoter("PromoterStart", ELVOFENPromoterBinding.AdType.Interstitial);

			GameObject panel = new GameObject("SplashScreenPanel");
			panel.AddComponent<global::DontDestroyOnLoad>();
			Camera camera = Inspector.Child(panel, "SplashCamera").AddComponent<Camera>();
			GameObject image = Inspector.Child(panel, "SplashImage");
			image.AddComponent<UITexture>();
			image.AddComponent<ImageLoader>().camera = camera;

			new GameObject("UrbanAirship").AddComponent<UrbanAirshipWrapper>();

			AudioTree();
		}

		/// <summary>
		/// The AudioManager with its sound tree; it lives for the whole run.
		/// </summary>
		public static void AudioTree()
		{
			GameObject audio = new GameObject("AudioManager");
			foreach (string path in Sounds)
			{
				int leaf = path.LastIndexOf('.');
				GameObject group = audio;
				foreach (string name in path.Substring(0, leaf).Split('.'))
				{
					Transform child = group.transform.Find(name);
					group = child != null ? child.gameObject : Inspector.Child(group, name);
				}
				AudioSource source = group.AddComponent<AudioSource>();
				source.clip = AudioClip.Create(path.Substring(leaf + 1), 44100, 1, 44100, false, false);
				source.playOnAwake = false;
				source.loop = System.Array.IndexOf(LoopingSounds, path) >= 0;
			}
			audio.AddComponent<AudioManager>();
		}

		static ELVOFENPromoterInterstitial Promoter(string name, ELVOFENPromoterBinding.AdType type)
		{
			ELVOFENPromoterInterstitial ad = new GameObject(name).AddComponent<ELVOFENPromoterInterstitial>();
			ad.Type = type;
			return ad;
		}
	}
}
