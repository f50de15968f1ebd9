using System.IO;
using UnityEngine;

public class PreTutorialMovieMenu : GenericMovieMenu {

    #region public static attributes

    static public bool ReturnToStageSelectAfterMovie = false;

    #endregion

    #region static attributes

    static private string[] _tutorialMovies = new string[6] {
        "Video_Tutorial_CA",
        "Video_Tutorial_TC",
        "Video_Tutorial_ATP",
        "Video_Tutorial_HAS",
        "Video_Tutorial_DSTT",
        "Video_Tutorial_SS"
    };

    #endregion

    #region private and protected attributes

    private int _tryCount = 0;

    #endregion

    #region methods

    override protected void Awake() {
        Debug.Log("PreTutorialMovieMenu.Awake()");
        base.Awake();
    }

    static public bool TutorialMovieExists(GameManager.Minigame minigame) {
#if UNITY_ANDROID
        return (!string.IsNullOrEmpty(ManagerSingleton<LocalAssetPathManager>.Instance.GetLocalAssetPathInfo(GetTutorialMovieName(minigame)).FilePath)) || System.IO.File.Exists(GetTutorialMovieFullpath(minigame));
#else
        return (!string.IsNullOrEmpty(ManagerSingleton<LocalAssetPathManager>.Instance.GetLocalAssetPathInfo(GetTutorialMovieName(minigame)).FilePath));
#endif

    }

    static public string GetTutorialMovieName(GameManager.Minigame minigame) {
        DebugTools.Assert((int)minigame < _tutorialMovies.Length, string.Format("PreTutorialMovieMenu - GetTutorialMovie() Invalid GameManager.CurrentMinigame {0}\n", minigame));
        return _tutorialMovies[(int)minigame];
    }

    static public string GetTutorialMovieFullpath(GameManager.Minigame minigame) {
#if UNITY_ANDROID
        DirectoryInfo bundleDirectory = BundleInfoPlugin.GetBundleDirectory();
        if (bundleDirectory != null) {
            return bundleDirectory.FullName + System.IO.Path.AltDirectorySeparatorChar + GetTutorialMovieName(minigame) + ".mp4";
        } else {
            return string.Empty;
        }

#else
        return string.Empty;
#endif
    }

    override protected string GetMovieName() {
        return GetTutorialMovieName(GameManager.CurrentMinigame);
    }

    override protected void OnDestroy() {
        Debug.Log("PreTutorialMovieMenu.OnDestroy()");
        base.OnDestroy();
    }

    override protected void OnEnable() {
        _tryCount = 0;
        base.OnEnable();
    }

    override protected void OnMovieFinished() {
        Debug.Log("PreTutorialMovieMenu.OnMovieFinished()");
        base.OnMovieFinished();

        if (ReturnToStageSelectAfterMovie) {
            Debug.Log("PreTutorialMovieMenu.OnMovieFinished() - _returnToStageSelectAfterMovie==true");
            LevelSelect.AutoOpenInfoScreen = true;
            ManagerSingleton<GameManager>.Instance.ReturnToLevelSelection();
        } else {
            Debug.Log("PreTutorialMovieMenu.OnMovieFinished() - _returnToStageSelectAfterMovie==false");
            // difficulty related to stage not persistent, force to casual!
            GameManager.SelectedDifficulty = 0;
            GameManager.StartGame();
        }
    }

    protected void StartVideoFromBundle() {
        Debug.Log("PreTutorialMovieMenu.StartVideoFromBundle()*");

#if UNITY_ANDROID
        string moviePath = "jar:" + GetTutorialMovieFullpath(GameManager.CurrentMinigame);
#else
        string moviePath = "Media/" + ManagerSingleton<LocalAssetPathManager>.Instance.GetLocalAssetPathInfo(GetTutorialMovieName(GameManager.CurrentMinigame)).FilePath;
#endif
        if (!SellariaLocalization.Instance.IsCurrentLanguageMediaSupported()) { Skip(); return; }

        Debug.Log("PreTutorialMovieMenu - amps Video not found, try local path:" + moviePath);
        _tryCount++;
#if UNITY_IOS
        SellariaMoviePlayer.Instance.PlayMovie(moviePath, ManagerSingleton<SettingsManager>.Instance.GameSettings.SFXVolume);
#elif UNITY_ANDROID
        SellariaMoviePlayer.Instance.PlayMovie(moviePath, ManagerSingleton<SettingsManager>.Instance.GameSettings.SFXVolume);
#endif

    }

    override protected void OnMovieError() {
        Debug.Log("PreTutorialMovieMenu.OnMovieError()");
        if (_tryCount < 1) {
            StartVideoFromBundle();
        } else {
            Debug.LogError("PreTutorialMovieMenu - OnMovieError - 2 errors ???? Invalid file - error in amps system");
            base.OnMovieError();
        }
    }

    #endregion
}
