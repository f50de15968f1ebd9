/*
 * Base for menus that play a movie when enabled: OnEnable asks the subclass for a file name and
 * requests its local path, and PlayMovie runs when that path arrives. _lastFileName holds the
 * pending request so it can be cancelled when replaced, when the movie finishes, or on destroy. A
 * missing game manager, a missing file or a language without media support all lead to
 * SkipDelayed. That calls the overridable OnMovieFinished through Skip.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public abstract class GenericMovieMenu : MonoBehaviour
{
    // Data
    private string _lastFileName;

    // Functions
    protected abstract string GetMovieName();

    // UnityEngine::MonoBehaviour::Functions
    protected virtual void Awake() {
        SellariaMoviePlayer.Instance.OnMovieDidFinished += OnMovieFinished;
    }

    protected virtual void OnDestroy() {
        if (_lastFileName != null) {
            ManagerSingleton<LocalAssetPathManager>.Instance.CancelRequest(_lastFileName, PlayMovie);
            _lastFileName = null;
        }

        // Unsubscribes only while the player reports itself valid.
        if (SellariaMoviePlayer.IsValid()) {
            SellariaMoviePlayer.Instance.OnMovieDidFinished -= OnMovieFinished;
        }
    }

    protected virtual void OnEnable() {
        Debug.Log("GenericMovieMenu - Start");
        if( !ManagerSingleton<AmpsGameManager>.IsValid() ) {
            StartCoroutine( SkipDelayed() );
            return;
        }

        string fileName = GetMovieName();

        // Request the load
        StartRequestForLoad(fileName);
    }

    protected virtual void OnMovieFinished() {
        if (_lastFileName != null) {
            ManagerSingleton<LocalAssetPathManager>.Instance.CancelRequest(_lastFileName, PlayMovie);
            _lastFileName = null;
        }
    }

    protected void StartRequestForLoad(string fileName) {
        // Only one request is kept: the earlier one is cancelled before the new name is stored.
        if (_lastFileName != null) {
            ManagerSingleton<LocalAssetPathManager>.Instance.CancelRequest(_lastFileName, PlayMovie);
        }

        _lastFileName = fileName;

        Debug.Log(string.Format("Start RequestForLoad {0}", fileName));
        ManagerSingleton<LocalAssetPathManager>.Instance.RequestForLoad(fileName, PlayMovie);
    }

    private void PlayMovie(string fileName, string filePath) {
        ManagerSingleton<LocalAssetPathManager>.Instance.CancelRequest(_lastFileName, PlayMovie);

        Debug.LogError(string.Format("GenericMovieMenu - PlayMovie {0} - {1}", fileName, filePath));
        // An empty path or a file absent on disk goes to the overridable OnMovieError.
        if (string.IsNullOrEmpty(filePath) || (File.Exists(filePath) == false)) {
            Debug.LogError("GenericMovieMenu - PlayMovie - File not found");
            OnMovieError();
            return;
        }
    
        if (!SellariaLocalization.Instance.IsCurrentLanguageMediaSupported()) {
            Debug.Log("GenericMovieMenu - Language (" + SellariaLocalization.Instance.CurrentLanguage + ") is not media supported");
            StartCoroutine(SkipDelayed());
            return;
        }

        // Playback volume follows the SFX volume setting.
        SellariaMoviePlayer.Instance.PlayMovie(filePath, ManagerSingleton<SettingsManager>.Instance.GameSettings.SFXVolume);
    }

    protected virtual void OnMovieError() {
        StartCoroutine(SkipDelayed());
    }

    protected IEnumerator SkipDelayed() {
        // While a scene load is in progress this waits a single frame, not until loading ends,
        // before skipping.
        if (Application.isLoadingLevel || GameFlowManager.IsLoading()) {
            yield return null;
        }
        Debug.LogError("GenericMovieMenu - OnMovieError - Skipping...");
        Skip();
    }

    public void Skip() {
        OnMovieFinished();
    }
}
