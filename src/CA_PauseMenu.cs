/*
 * Runs the pause menu. Opening it mutes paused audio, plays its tweens and may show a banner ad.
 * Home, LevelSelection and RestartLevel ask for confirmation through a popup, and Resume goes
 * straight on. Each exit coroutine calls the interstitial helper and waits until the mid-game
 * interstitial reports IsDone. Dispose then restores volume, tells GameUI to resume and closes the
 * window before the game manager leaves, restarts or play continues. All four choices share
 * _isBusy, so a second press cannot start another popup or coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CA_PauseMenu : UIWindow
{
    public CA_UIManager GameUI;
    public BurstlyInterstitial BurstlyMidGameInterstitial;
    public BurstlyInterstitial BurstlyPauseMenuBannerInterstitial;
    public GameObject LevelSelectButton;
    public List<UITweener> _tweens = new List<UITweener>();

    /// <summary>
    /// Created once in Awake and reused for every popup.
    /// </summary>
    private PopupMenu.PopupMenuClickDelegate _confirmHomeDelegate;
    private PopupMenu.PopupMenuClickDelegate _confirmLevelSelectionDelegate;
    private PopupMenu.PopupMenuClickDelegate _confirmRestartLevelDelegate;

    /// <summary>
    /// Set when a choice starts and cleared by a No answer or the next Open; a Yes leaves it set
    /// until the window closes.
    /// </summary>
    private bool _isBusy = false;

    private void Awake()
    {
		_confirmHomeDelegate  = ConfirmHome;
		_confirmLevelSelectionDelegate = ConfirmLevelSelection;
		_confirmRestartLevelDelegate = ConfirmRestartLevel;

        DebugTools.Assert(LevelSelectButton != null, string.Format("CA_PauseMenu {0} has no _levelSelectButton\n", DebugTools.GetHierarchy(this.gameObject)));
    }
	
	public void Update()
	{
        base.Update();

        if (Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
		{
            // Escape picks the level select exit when its button is shown, and the home exit
            // otherwise, as in tutorial levels.
            if (LevelSelectButton.activeSelf)
            {
                LevelSelection();
            }
            else
            {
				Home();
            }
		}
	}

	
	//
	// Event Handlers
	//
	public void Home()
	{
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;

        PopupMenu.ShowPopup("Popup_HomeTitle", "Popup_Home", _confirmHomeDelegate);
	}
	public void ConfirmHome(bool isYes)
	{
        if (isYes)
        {
            // Yes starts the exit coroutine and keeps _isBusy set, so no other choice can run
            // meanwhile.
            StartCoroutine(HomeRoutine());
        }
        else
        {
            _isBusy = false;
        }
    }

    public IEnumerator HomeRoutine()
    {
		// Make the request and wait for a response
		ShowBurstlyInterstitial();
		
		while (!BurstlyMidGameInterstitial.IsDone)
        {
            yield return null;
        }
		
		// Here the quit analytics event is sent after the ad finishes, while ConfirmLevelSelection
		// sends it before its coroutine starts; restarting sends none.
		AnalyticsEvent.SendGameAction(GameManager.GetMinigameName(GameManager.CurrentMinigame), "fail", "quit", string.Empty, GameManager.SelectedDifficulty);
        Dispose();
        ManagerSingleton<GameManager>.Instance.ReturnToMenu();
    }

	
	public void LevelSelection()
	{
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;

        PopupMenu.ShowPopup("Popup_StagesTitle", "Popup_Stages", _confirmLevelSelectionDelegate);
	}
	public void ConfirmLevelSelection(bool isYes)
	{
        if (isYes)
        {
            AnalyticsEvent.SendGameAction(GameManager.GetMinigameName(GameManager.CurrentMinigame), "fail", "quit", string.Empty, GameManager.SelectedDifficulty);
            StartCoroutine(LevelSelectionRoutine());
        }
        else
        {
            _isBusy = false;
        }
    }

    public IEnumerator LevelSelectionRoutine()
    {
		// Make the request and wait for a response
		ShowBurstlyInterstitial();
		
		while (!BurstlyMidGameInterstitial.IsDone)
        {
            yield return null;
        }
		
        Dispose();
        ManagerSingleton<GameManager>.Instance.ReturnToLevelSelection();
    }

    public void RestartLevel()
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;

        PopupMenu.ShowPopup("Popup_RestartTitle", "Popup_Restart", _confirmRestartLevelDelegate);
    }
	public void ConfirmRestartLevel(bool isYes)
	{
        if (isYes)
        {
            StartCoroutine(RestartLevelRoutine());
        }
        else
        {
            _isBusy = false;
        }
    }

    public IEnumerator RestartLevelRoutine()
    {
		// Make the request and wait for a response
		ShowBurstlyInterstitial();
		
		while (!BurstlyMidGameInterstitial.IsDone)
        {
            yield return null;
        }
		
        Dispose();
        ManagerSingleton<GameManager>.Instance.RestartLevel(false);
    }

    public void Resume()
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;

        StartCoroutine(ResumeRoutine());
    }

    public IEnumerator ResumeRoutine()
    {
        // Make the request and wait for a response
        ShowBurstlyInterstitial();

        while (!BurstlyMidGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Resuming passes false so music and sounds keep playing; every other exit stops them.
        Dispose(false);
    }

    public override bool IsTransitionFinished()
    {
        // The transition counts as finished once no tween in the list is enabled; an empty list is
        // finished at once.
        return !_tweens.Exists(p => p.enabled);
    }
	
	public override void Open()
	{
        base.Open();

        _isBusy = false;

        LevelSelectButton.SetActive(!((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsTutorialLevel);
		
        // Pause volume factors drop to zero while the menu is open and are set back to 1 in
        // Dispose.
        ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForPause(0f);
        ManagerSingleton<AudioManager>.Instance.SFXVolumeForPause = 0f;
        foreach (UITweener tween in _tweens)
        {
            tween.Play(true);
        }

        
        // The pause banner is shown only when the ad data enables it; Close hides that ad type
        // whether it was shown or not.
        if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyPauseMenuBannerEnabled)
        {
			BurstlyPlugin.Instance.ShowAd(BurstlyIds.Instance.PublisherId, BurstlyIds.Instance.GetZoneIdString(BurstlyIds.ZoneIdTypes.PauseMenuBanner), BurstlyIds.Instance.GetAdType(BurstlyIds.ZoneIdTypes.PauseMenuBanner));
        }
    }

    public void ShowBurstlyInterstitial()
    {
        // An interstitial is shown on attempts whose count divides evenly by the configured
        // interval. With an interval of 3, attempts 0, 3 and 6 show one, while 1, 2, 4 and 5 do
        // not. The attempt count rises on every call, even when the feature is off.
        if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyMidGameInterstitialEnabled &&
            AdManager.Instance.BurstlyMidGameInterstitialShowAttemptCount % AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyMidGameInterstitialInterval == 0)
        {
            // The first callback silences audio for the ad. The second stops the activity
            // indicator, counts a completed show and restores the ad volume factor.
            BurstlyMidGameInterstitial.ShowAd(() =>
            {
                ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForAd(0f);
            },
            () =>
            {
                Handheld.StopActivityIndicator();
                Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.DontShow);
                AdManager.Instance.BurstlyMidGameInterstitialShowCount++;
                ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForAd(1f);
            });
        }

        AdManager.Instance.BurstlyMidGameInterstitialShowAttemptCount++;
    }

    public void Dispose(bool stopAllSounds = true)
    {
        // Plays the menu tweens in reverse before restoring volumes and closing.
        foreach (UITweener tween in _tweens)
        {
            tween.Play(false);
        }

        ManagerSingleton<AudioManager>.Instance.SFXVolumeForPause = 1f;
        ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForPause(1f);

		if (stopAllSounds)
		{
        	ManagerSingleton<AudioManager>.Instance.StopAllMusic();
        	ManagerSingleton<AudioManager>.Instance.StopAllSounds();
		}
        GameUI.Resume();
        Close();
    }

	public override void Close()
	{
		BurstlyPlugin.Instance.HideAd(BurstlyIds.Instance.GetAdType(BurstlyIds.ZoneIdTypes.PauseMenuBanner));

		base.Close();
	}
}
