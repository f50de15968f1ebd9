/*
 * Coordinates scene changes and the global pause state through static fields that every caller
 * shares. LoadScene marks preloading as finished, then starts a coroutine on a lazily created
 * persistent instance. The coroutine waits for _isLoadingFinished and refuses to start while
 * mb_IsLoading is set. Otherwise it pauses the game and either loads the scene at once or spawns a
 * loading-screen prefab. In the prefab path the scene name is stored, and ChangeScene or
 * ChangeSceneAsynch, followed by LoadingComplete, must be called to finish the load.
 */
using UnityEngine;
using System.Collections;

/**
 * @brief Manage loading times

loading :

- instantiate loadingPrefab
- load level
- fire "LoadingComplete"
* */

// -------------------------------------------------------------------
public class GameFlowManager : MonoBehaviour
{
    // --------------------------------------------
    private static bool _isLoadingFinished = false;
    //------------------------------------------
    private static GameFlowManager _instance = null;
    //------------------------------------------
    /**
     * @brief Return Singleton Instance
         * 
         * @return GameFlowManager instance
         */
    public static GameFlowManager Instance
    {
        get
        {
            // Created on first access on a bare GameObject; DontDestroyOnLoad keeps it, and any
            // coroutine running on it, alive when Application.LoadLevel replaces the scene.
            if (_instance == null)
            {
                GameObject go = new GameObject();
                _instance = go.AddComponent<GameFlowManager>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }


    //: attributes
    private static bool mb_IsLoading = false;
    private static bool mb_Pause = false;
    private static string msz_SceneToLoad = null;


    //------------------------------------------
    public static bool IsLoading()
    {
        return GameFlowManager.mb_IsLoading;
    }

    /// <summary>
    /// Sets up a callback for when the load is complete so we can load a new scene.
    /// </summary>
    /// <param name="bundleInfo"></param>
    /// <param name="customData"></param>
    public static void OnAtlasLoaded(BundleInfo bundleInfo, object customData)
    {
        // Only this method, OnAtlasLoadFailed and PreloadCDN write this private flag, and each
        // sets it to true, so once set, the wait loops in both routines pass at once.
        _isLoadingFinished = true;
    }

    /// <summary>
    /// Sets up a callback for when the load fails so we can load a new scene.
    /// </summary>
    /// <param name="bundleInfo"></param>
    /// <param name="errorCode"></param>
    /// <param name="error"></param>
    /// <param name="customData"></param>
    public static void OnAtlasLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {
        // A failed load releases the wait the same way a successful one does.
        _isLoadingFinished = true;
    }

    /// <summary>
    /// Marks the resource preloading for the scene as finished.
    /// </summary>
    /// <param name="asz_scene"></param>
    public static void PreloadCDN(string asz_scene)
    {

        _isLoadingFinished = true;
    }

    //------------------------------------------
    public IEnumerator LoadingRoutine(string asz_scene)
    {
        // --------------------------------------------
        // Wait for resource load.
        while (!_isLoadingFinished)
        {
            // Polls once per frame; on the LoadScene path this loop is skipped because PreloadCDN
            // has already set the flag.
            yield return new WaitForEndOfFrame();
        }


        // --------------------------------------------
        // Check for multiple loading
        if (GameFlowManager.mb_IsLoading)
        {
            // A second request while mb_IsLoading is true is dropped with a warning, not queued.
            DebugTools.Warning("Tried to load scene " + asz_scene + ", but another scene is already loading");
        }
        else
        {
            GameFlowManager.SetPause(true);
            GameFlowManager.mb_IsLoading = true;
            Application.LoadLevel(asz_scene);
            // Runs right after the LoadLevel call, clearing the loading flag and stored name and
            // unpausing, so mb_IsLoading is set only briefly on this path.
            GameFlowManager.LoadingComplete();
        }
            

        yield break;
    }



    //------------------------------------------
    private void LoadSceneInternal(string asz_scene)
    {
        this.StartCoroutine(this.LoadingRoutine(asz_scene));
    }


    //------------------------------------------
    public static void LoadScene(string asz_scene)
    {
        // PreloadCDN must run first, otherwise the coroutine would wait until an atlas callback
        // sets the flag.
        GameFlowManager.PreloadCDN(asz_scene);
        GameFlowManager.Instance.LoadSceneInternal(asz_scene);
    }



    //------------------------------------------
    public IEnumerator LoadingRoutine2(string asz_scene, string asz_loadingScreenPrefabResource)
    {
        // --------------------------------------------
        // Wait for resource load.
        while (!_isLoadingFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        // --------------------------------------------
        // Detect loading in progress
        if (GameFlowManager.mb_IsLoading)
        {
            DebugTools.Warning("Tried to load scene " + asz_scene + ", but another scene is already loading");
        }
        else
        {
            GameFlowManager.SetPause(true);
            GameFlowManager.mb_IsLoading = true;
            GameFlowManager.msz_SceneToLoad = asz_scene;
            // mb_IsLoading stays true after this, so further load requests are refused until
            // LoadingComplete runs.
            Instantiate(Resources.Load(asz_loadingScreenPrefabResource));
        }

        yield break;
    }

    //------------------------------------------
    private void LoadSceneInternal(string asz_scene, string asz_loadingScreenPrefabResource)
    {
        this.StartCoroutine(this.LoadingRoutine2(asz_scene, asz_loadingScreenPrefabResource));
    }


    //------------------------------------------
    public static void LoadScene(string asz_scene, string asz_loadingScreenPrefabResource)
    {
        GameFlowManager.PreloadCDN(asz_scene);
        GameFlowManager.Instance.LoadSceneInternal(asz_scene, asz_loadingScreenPrefabResource);
    }


    //------------------------------------------
    public static void ChangeScene()
    {
        // Uses the name stored by LoadingRoutine2, so it must be called before LoadingComplete,
        // which empties it.
        Application.LoadLevel(GameFlowManager.msz_SceneToLoad);
    }


    //------------------------------------------
    public static AsyncOperation ChangeSceneAsynch()
    {
        return Application.LoadLevelAsync(GameFlowManager.msz_SceneToLoad);
    }

    //------------------------------------------
    public static void LoadingComplete()
    {
        GameFlowManager.mb_IsLoading = false;
        GameFlowManager.msz_SceneToLoad = string.Empty;
        GameFlowManager.SetPause(false);
    }

    //------------------------------------------
    public static bool IsPaused()
    {
        // Example: after LoadingRoutine2 starts and SetPause(false) is called, this still returns
        // true because mb_IsLoading is set.
        return GameFlowManager.mb_Pause
            || GameFlowManager.mb_IsLoading;
    }


    //------------------------------------------
    public static void SetPause(bool ab_pauseState)
    {
        GameFlowManager.mb_Pause = ab_pauseState;
        if (GameFlowManager.mb_Pause)
        {
            if (InputController.GetInstance() != null)
                InputController.GetInstance().Reset();
            // Input is reset on both transitions; unpausing always restores timeScale 1 rather
            // than any earlier scale.
            Time.timeScale = 0;
        }
        else
        {
            if (InputController.GetInstance() != null)
                InputController.GetInstance().Reset();
            Time.timeScale = 1;
        }
    }
}
