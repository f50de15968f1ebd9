/*
 * Boot splash scene driven by a state machine in Update: an optional sponsor ad, an optional start
 * interstitial, an update check, a language pack download, then loading the downloaded splash
 * image. The update check answers asynchronously through the CheckForUpdateResult event, which
 * either ends the sequence or lets the download start. States are tested in order within one
 * Update, so several steps can advance in a single frame. Losing the connection at a step moves to
 * Finish, and only in Finish does the base SceneLoader update run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DevSplash : SceneLoader
{
	public override void Start()
	{
		base.Start();
		this._state = DevSplash.State.Start;
		// Subscribed before any check; the handler removes itself so it runs once.
		AmpsWrapper.CheckForUpdateResult += new Action<bool>(this.CheckForUpdateResult);
		ELVOFENAnalytics instance = ELVOFENAnalytics.Instance;
		ManagerSingleton<AndroidSettingsManager>.Instance.ApplySettings();
	}

	private void CheckForUpdateResult(bool isNewAssetAvailable)
	{
		AmpsWrapper.CheckForUpdateResult -= new Action<bool>(this.CheckForUpdateResult);
		this._startDownload = isNewAssetAvailable;
		if (!this._startDownload)
		{
			Handheld.StopActivityIndicator();
			this._state = DevSplash.State.Finish;
		}
	}

	private void DownloadLocalizedAssets()
	{
		string languagePackName = ImageSourceTool.GetLanguagePackName();
		if (GUIHelper.CheckInternetAvailability(true))
		{
			AmpsGameManager instance = ManagerSingleton<AmpsGameManager>.Instance;
			List<string> assetNames = new List<string>();
			assetNames.Add(languagePackName);
			// When no download starts, the global finish flag is set so that WaitForDownload sees
			// a finished download.
			if (!instance.DownloadAsset(assetNames))
			{
				ManagerSingletonPlugins<AmpsWrapper>.Instance.GlobalDownloadFinish();
			}
		}
		else
		{
			Handheld.StopActivityIndicator();
			this._state = DevSplash.State.Finish;
		}
	}

	public override void Update()
	{
		// Escape quits the application in every state.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
		if (this._state == DevSplash.State.Start)
		{
			if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.ELVOFENPromoterBootSplashEnabled)
			{
				this.ELVOFENPromoterSponsor.ShowAd();
			}
			this._state = DevSplash.State.ELVOFENPromoterSponsor;
		}
		if (this._state == DevSplash.State.ELVOFENPromoterSponsor && this.ELVOFENPromoterSponsor.IsDone)
		{
			if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.ELVOFENPromoterBootInterstitialEnabled)
			{
				this.ELVOFENPromoterStartInterstitial.ShowAd();
			}
			this._state = DevSplash.State.ELVOFENPromoterStartInterstitial;
		}
		if (this._state == DevSplash.State.ELVOFENPromoterStartInterstitial && this.ELVOFENPromoterStartInterstitial.IsDone)
		{
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
			Handheld.StartActivityIndicator();
			if (GUIHelper.CheckInternetAvailability(true))
			{
				ManagerSingleton<AmpsGameManager>.Instance.CheckForUpdate();
				this._state = DevSplash.State.StartLocalizedAssetsDownload;
			}
			else
			{
				Handheld.StopActivityIndicator();
				this._state = DevSplash.State.Finish;
			}
		}
		// Waits here until CheckForUpdateResult reports new assets; a false result sets Finish
		// instead.
		if (this._state == DevSplash.State.StartLocalizedAssetsDownload && this._startDownload)
		{
			this.DownloadLocalizedAssets();
			// Assigned after the call, so it replaces the Finish set by the offline branch of
			// DownloadLocalizedAssets; the WaitForDownload branch then calls GlobalDownloadFinish
			// when it finds no connection.
			this._state = DevSplash.State.WaitForDownload;
		}
		if (this._state == DevSplash.State.WaitForDownload)
		{
			if (ManagerSingletonPlugins<AmpsWrapper>.Instance.IsDownloadFinished)
			{
				Handheld.StopActivityIndicator();
				Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.DontShow);
				LocalAssetPathData splashImageAsset = ImageSourceTool.GetSplashImageAsset();
				if (splashImageAsset != null)
				{
					GameObject splashScreenPanel = GameObject.Find("SplashScreenPanel");
					if (splashScreenPanel != null)
					{
						// Points the shared display callback at the panel's ImageLoader and
						// records the asset before the synchronous load, which hands over the
						// texture and resets the callback.
						ImageSourceTool.displayTexture = new ImageSourceTool.DisplayTextureDelegate(splashScreenPanel.GetComponentInChildren<ImageLoader>().displayTexture);
						ImageSourceTool.textureAsset = splashImageAsset;
						ImageSourceTool.LoadTextureFromAsset(splashImageAsset.FileName, splashImageAsset.FilePath);
					}
					else
					{
						Debug.LogWarning("No SplashScreenPanel gameobject found in the DevSplash scene!");
					}
				}
				this._state = DevSplash.State.Finish;
			}
			else if (!GUIHelper.CheckInternetAvailability(true))
			{
				Debug.Log("DevSplash - Amps Download interrupted, internet connection was lost.");
				ManagerSingletonPlugins<AmpsWrapper>.Instance.GlobalDownloadFinish();
			}
		}
		if (this._state == DevSplash.State.Finish)
		{
			base.Update();
		}
	}

	public ELVOFENPromoterInterstitial ELVOFENPromoterSponsor;

	public ELVOFENPromoterInterstitial ELVOFENPromoterStartInterstitial;

	private bool _startDownload;

	private DevSplash.State _state;

	/// <summary>
	/// Declared in the order Update walks them.
	/// </summary>
	private enum State
	{
		Start,
		ELVOFENPromoterSponsor,
		ELVOFENPromoterStartInterstitial,
		StartLocalizedAssetsDownload,
		WaitForDownload,
		Finish
	}
}
