using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The settings screen: the music, sound and tilt sensitivity sliders, the subtitle and tilt
	/// switches (SliderOnOff), and the Facebook and Twitter buttons' two looks. Each slider reports
	/// its value to SettingsMenu; the buttons' handlers (OnBackClicked, OnResetClicked,
	/// OnInfoClicked, OnFacebookClick, OnTwitterClick) are on the object SettingsMenu.
	/// </summary>
	public static class Settings
	{
		public static void Build()
		{
			GameObject root = new GameObject("SettingsMenu");
			SettingsMenu menu = root.AddComponent<SettingsMenu>();
			menu.SliderMusic = Slider(root, "SliderMusic", "OnMusicSliderChanged");
			menu.SliderSound = Slider(root, "SliderSound", "OnSoundSliderChanged");
			menu.SliderSubtitles = Switch(root, "SliderSubtitles", "OnSubSwithChanged");
			menu.SliderAccelerometerEnable = Switch(root, "SliderAccelerometer", "OnAccSwitchChanged");
			menu.SliderAccelerometerSensitivity = Slider(root, "SliderAccelerometerSensitivity", "OnAccSliderChanged");
			menu.SliderDownSoundPath = "SFX.UI.Settings.FX_UI_Slider_Down";
			menu.SliderUpSoundPath = "SFX.UI.Settings.FX_UI_Slider_Up";
			menu.SliderSlideSoundPath = "SFX.UI.Settings.FX_UI_Slider_Slide";
			Inspector.Set(menu, "_facebookLoggedInButtonVisuals", Inspector.Child(root, "FacebookLoggedIn"));
			Inspector.Set(menu, "_facebookLoggedOutButtonVisuals", Inspector.Child(root, "FacebookLoggedOut"));
			Inspector.Set(menu, "_twitterLoggedInButtonVisuals", Inspector.Child(root, "TwitterLoggedIn"));
			Inspector.Set(menu, "_twitterLoggedOutButtonVisuals", Inspector.Child(root, "TwitterLoggedOut"));
		}

		static UISlider Slider(GameObject parent, string name, string handler)
		{
			UISlider slider = Inspector.Child(parent, name).AddComponent<UISlider>();
			slider.eventReceiver = parent;
			slider.functionName = handler;
			return slider;
		}

		// A slider that is an on/off switch: its label reads On or Off and one of its two sprites shows.
		static UISlider Switch(GameObject parent, string name, string handler)
		{
			UISlider slider = Slider(parent, name, handler);
			SliderOnOff onOff = slider.gameObject.AddComponent<SliderOnOff>();
			GameObject state = Inspector.Child(slider.gameObject, "State");
			UILabel label = state.AddComponent<UILabel>();
			Inspector.Set(onOff, "_slider", slider);
			Inspector.Set(onOff, "_locOnOff", state.AddComponent<SellariaLocalize>());
			Inspector.Set(onOff, "_keyOn", "Settings_On");
			Inspector.Set(onOff, "_keyOff", "Settings_Off");
			Inspector.Set(onOff, "_spriteOn", Inspector.Child(slider.gameObject, "SpriteOn").AddComponent<UISprite>());
			Inspector.Set(onOff, "_spriteOff", Inspector.Child(slider.gameObject, "SpriteOff").AddComponent<UISprite>());
			Inspector.Set(onOff, "_labelsChangeColor", new List<UILabel> { label });
			Inspector.Set(onOff, "_colorOn", Color.green);
			Inspector.Set(onOff, "_colorOff", Color.gray);
			Inspector.Set(onOff, "_offsetText", 20f);
			return slider;
		}
	}
}
