/*
 * Plays one movie per visit, rotating through the configured list by a saved index, and loads the
 * next scene when it ends. On playback errors it retries, first with a local file found through
 * LocalAssetPathManager, then with the first listed movie from the bundle. After a further failure
 * it hands the error to the base class; _tryCount tracks how far that chain has gone.
 */
using UnityEngine;
using System;

public class MovieMenu : GenericMovieMenu
{
    [SerializeField]
    private string _nextScene;

    [SerializeField]
    private string _loadingScreenPrefab;

    [SerializeField]
    private string[] _movieNames;

    private int _tryCount;

    #region Loop and Object Functions
    protected override void Awake()
    {
        base.Awake();

        DebugTools.Assert(_movieNames.Length > 0, 
                          string.Format(
                              "MovieMenu {0} _movieNames has 0 Length\n", 
                              gameObject.name));

        ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Menu.MU_MonsU_MainMenu", true, false);
    }

    protected override void OnEnable()
    {
        // An empty list goes through SkipDelayed instead of base.OnEnable; otherwise the retry
        // chain restarts from zero.
        if (_movieNames.Length <= 0)
        {
            StartCoroutine(SkipDelayed());
        }
        else
        {
            _tryCount = 0;
            base.OnEnable();
        }
    }
    #endregion

    #region Movie Vars
    protected override string GetMovieName()
    {
        // Advances before reading and saves at once, e.g. with three names CurrentMovie 2 becomes
        // 0, so the stored index is the movie now requested.
        GameData.Instance.CurrentPlayerData.CurrentMovie = (GameData.Instance.CurrentPlayerData.CurrentMovie + 1) % _movieNames.Length;

        GameData.Save();

        return _movieNames[GameData.Instance.CurrentPlayerData.CurrentMovie];
    }

    protected override void OnMovieFinished()
    {
        base.OnMovieFinished();

        //Go To The Next menu
        GameFlowManager.LoadScene(_nextScene, _loadingScreenPrefab);
    }
    #endregion

    #region Overrides
    protected void StartVideoFromBundle()
    {
        // Always the first listed movie, whatever the rotation index.
        string bundleMoviePath = "jar:" + _movieNames[0] + ".mp4";

        if (SellariaLocalization.Instance.IsCurrentLanguageMediaSupported() == false)
        {
            // Skipping does not raise _tryCount.
            Skip();
        }
        else
        {
            Debug.Log("Way 2:" + bundleMoviePath);
            _tryCount++;
            SellariaMoviePlayer.Instance.PlayMovie(bundleMoviePath, ManagerSingleton<SettingsManager>.Instance.GameSettings.SFXVolume);
        }
    }

    protected override void OnMovieError()
    {
        // 0 runs the local search below, 1 tries the bundle, and 2 or more gives up.
        if (_tryCount >= 2)
        {
            Debug.LogError("MovieMenu - OnMovieError - 2 errors ???? Invalid file - error in amps system");
            base.OnMovieError();
        }
        else
        {
            if (_tryCount == 1)
            {
                StartVideoFromBundle();
                return;
            }
            else
            {
                //Get The index of Current First Notseen in list

                int index = 0;
                string fileName = null;
                System.Collections.Generic.List<string> alreadySeenFile = new System.Collections.Generic.List<string>();
                // index is 1-based here, so index > CurrentMovie picks the first movie with a
                // local file at or after the current rotation position. For example, CurrentMovie
                // 1 with local files only for the first and third names picks the third, and the
                // first is kept as already seen.
                foreach (string m in _movieNames)
                {
                    index++;
                    LocalAssetPathData localAssetPath = ManagerSingleton<LocalAssetPathManager>.Instance.GetLocalAssetPathInfo(m);
                    if (!string.IsNullOrEmpty(localAssetPath.FilePath))
                    {
                        if (index > GameData.Instance.CurrentPlayerData.CurrentMovie)
                        {
                            fileName = localAssetPath.FileName;
                            break;
                        }
                        else
                        {

                            alreadySeenFile.Add(localAssetPath.FileName);
                        }
                    }
                }

                if (fileName == null)
                {
                    // With no local file at all, the bundle attempt runs and itself raises
                    // _tryCount to 1. If files exist but none lies at or after the position, the
                    // earliest one is used.
                    if (alreadySeenFile.Count == 0)
                    {
                        Debug.Log("error 1");
                        StartVideoFromBundle();
                        return;
                    }
                    else
                    {
                        fileName = alreadySeenFile[0];
                    }

                }

                Debug.Log("Way 1");
                _tryCount++;
                StartRequestForLoad(fileName);
            }

        }
    }
    #endregion
}
