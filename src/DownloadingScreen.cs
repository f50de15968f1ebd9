/*
 * Download progress screen for asset updates. Start begins an update check. Its asynchronous
 * result either asks the user whether to download, on the first display only, or exits after a
 * short delay. Once the user accepts and the connection is up, Update polls the download and shows
 * its percentage. After completion it offers a retry popup if a file failed, and otherwise exits.
 * Exiting loads the scene named by the static fields and removes the splash panel.
 */
using System;
using System.Collections;
using UnityEngine;

public class DownloadingScreen : UIWindow
{
	protected void Awake()
	{
		bool isMissing;
		this._formatter = SellariaLocalization.Instance.GetValue("DownloadingScreen_Ratio_Label", out isMissing);
		// isMissing is true when the key is missing; the screen still continues.
		if (isMissing)
		{
			Debug.LogError(string.Format("SellariaLocalize - key DownloadingScreen_Ratio_Label not found in {0}", SellariaLocalization.Instance.CurrentLanguage));
		}
		string checkingServerText = SellariaLocalization.Instance.GetValue("DownloadingScreen_CheckingServer", out isMissing);
		if (isMissing)
		{
			Debug.LogError(string.Format("SellariaLocalize - key DownloadingScreen_CheckingServer not found in {0}", SellariaLocalization.Instance.CurrentLanguage));
		}
		if (this._progressionLabel)
		{
			this._progressionLabel.text = checkingServerText;
		}
		// Shows the current ratio at once, before any polling.
		this.UpdateValue(ManagerSingletonPlugins<AmpsWrapper>.Instance.CurrentDownloadRatio);
		// Update stays idle until the popup is answered.
		this._waitForUserAnswer = true;
		AmpsWrapper.CheckForUpdateResult += new Action<bool>(this.CheckForUpdateResult);
		if (this._backgroundObject)
		{
			// The background shows only on the first screen of the session; OnDestroy clears that
			// static flag for later instances.
			this._backgroundObject.SetActive(DownloadingScreen.sIsFirstDisplay);
		}
	}

	protected void OnDestroy()
	{
		DownloadingScreen.sIsFirstDisplay = false;
	}

	protected void fileDownloadFailed()
	{
		this._errorCount++;
	}

	protected void CheckForUpdateResult(bool isNewAssetAvailable)
	{
		AmpsWrapper.CheckForUpdateResult -= new Action<bool>(this.CheckForUpdateResult);
		Handheld.StopActivityIndicator();
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.DontShow);
		// Later displays never prompt and exit directly, even when new assets exist.
		if (DownloadingScreen.sIsFirstDisplay && isNewAssetAvailable)
		{
			PopupMenu.ShowPopup("Popup_ValidateDownload_Title", "Popup_ValidateDownload_Content", new PopupMenu.PopupMenuClickDelegate(this.PopupMenuClickDelegate));
		}
		else
		{
			this._disableUpdate = true;
			base.StartCoroutine(this.DelayExitScene());
		}
	}

	protected override void Start()
	{
		base.Start();
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
		ManagerSingleton<AmpsGameManager>.Instance.CheckForUpdate();
		this._disableUpdate = false;
	}

	protected void UpdateValue(float val)
	{
		// val is a percentage: 45 fills the slider to 0.45 and is passed to the localized format
		// string.
		if (this._progressionLabel && this._formatter != null)
		{
			this._progressionLabel.text = string.Format(this._formatter, val);
		}
		if (this._progressionSlider)
		{
			this._progressionSlider.sliderValue = val / 100f;
		}
	}

	protected override void Update()
	{
		base.Update();
		if (this._disableUpdate)
		{
			return;
		}
		if (this._waitForUserAnswer)
		{
			return;
		}
		if (!ManagerSingletonPlugins<AmpsWrapper>.Instance.IsDownloadFinished)
		{
			this.UpdateValue(ManagerSingletonPlugins<AmpsWrapper>.Instance.CurrentDownloadRatio);
			return;
		}
		// Failure counting ends with the download, so a retry resubscribes in
		// PopupMenuClickDelegate.
		AmpsEventListener.downloadFileFailed -= new Action(this.fileDownloadFailed);
		// Any failed file triggers a retry offer; the count is reset first so a new attempt starts
		// from zero.
		if (this._errorCount > 0 && this._allowRestart)
		{
			this._errorCount = 0;
			if (!GUIHelper.CheckInternetAvailability(false))
			{
				this.ExitScene();
			}
			else
			{
				// The retry popup uses the same answer handler, so accepting starts a full new
				// download.
				this._waitForUserAnswer = true;
				bool isMissing;
				PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("Error_Download_Title", out isMissing), SellariaLocalization.Instance.GetValue("Error_Download_Content", out isMissing), new PopupMenu.PopupMenuClickDelegate(this.PopupMenuClickDelegate));
			}
		}
		else
		{
			GUIHelper.CheckInternetAvailability(false);
			this._disableUpdate = true;
			base.StartCoroutine(this.DelayExitScene());
		}
	}

	private IEnumerator DelayExitScene()
	{
		if (DownloadingScreen.sIsFirstDisplay)
		{
			// Forces the label and slider to 100 before the one-second pause, even if the reported
			// ratio lags.
			if (ManagerSingletonPlugins<AmpsWrapper>.Instance.CurrentDownloadRatio != 100f)
			{
				Debug.Log("Warning - download finished but AmpsWrapper.Instance.CurrentDownloadRatio != 100%...");
			}
			this.UpdateValue(100f);
		}
		yield return new WaitForSeconds(1f);
		this.ExitScene();
		yield break;
	}

	private void ExitScene()
	{
		Debug.Log("**************** ExitScene - 1");
		IndicatorPluginBinding.IndicatorHide();
		// Destroys the splash panel by name after requesting the next scene; a missing panel is
		// only logged.
		GameFlowManager.LoadScene(DownloadingScreen.sNextSceneName, DownloadingScreen.sNextLoadingSceneName);
		Debug.Log("**************** ExitScene - 2");
		GameObject splashScreenPanel = GameObject.Find("SplashScreenPanel");
		if (splashScreenPanel != null)
		{
			UnityEngine.Object.Destroy(splashScreenPanel);
		}
		else
		{
			Debug.Log("Could not find the panel for the splash screen...");
		}
		Debug.Log("**************** ExitScene - 3");
	}

	public void CancelDownload()
	{
		ManagerSingleton<AmpsGameManager>.Instance.StopAllDownload();
	}

	public void PopupMenuClickDelegate(bool isUserWantToDownload)
	{
		// Clearing the wait lets Update poll; declining, or having no connection, exits at once
		// with updates disabled.
		this._waitForUserAnswer = false;
		Debug.Log("**************** PopupMenuClickDelegate - 1");
		if (isUserWantToDownload && GUIHelper.CheckInternetAvailability(false))
		{
			this._activateObject.SetActive(true);
			AmpsEventListener.downloadFileFailed += new Action(this.fileDownloadFailed);
			ManagerSingleton<AmpsGameManager>.Instance.DownloadAssets();
			IndicatorPluginBinding.IndicatorShow();
		}
		else
		{
			Debug.Log("**************** PopupMenuClickDelegate - 2");
			this._disableUpdate = true;
			Debug.Log("**************** PopupMenuClickDelegate - 3");
			this.ExitScene();
		}
	}

	/// <summary>
	/// Static, so it survives scene reloads; it is true only until the first instance is destroyed.
	/// </summary>
	public static bool sIsFirstDisplay = true;

	public static string sNextSceneName = "Movie";

	public static string sNextLoadingSceneName = "LoadingScreen_Black";

	[SerializeField]
	private UILabel _progressionLabel;

	[SerializeField]
	private UISlider _progressionSlider;

	[SerializeField]
	private GameObject _activateObject;

	[SerializeField]
	private GameObject _backgroundObject;

	private string _formatter;

	private bool _disableUpdate;

	private int _errorCount;

	private bool _waitForUserAnswer = true;

	private bool _allowRestart = true;
}
