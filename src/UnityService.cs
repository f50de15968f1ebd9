using UnityEngine;

/// <summary>
/// A service that lives for the whole application on its own GameObject, created on first use and
/// kept across scene loads. Its paused state follows the application's.
/// </summary>
public class UnityService<T> : MonoBehaviour, IUnityService where T : Component
{
	private static T _instance;
	private bool _isPaused;

	public static T Instance
	{
		get
		{
			Instantiate();
			return _instance;
		}
	}

	public static void Instantiate()
	{
		if (_instance != null)
			return;

		GameObject go = new GameObject(typeof(T).Name);
		DontDestroyOnLoad(go);
		_instance = go.AddComponent<T>();
	}

	public bool IsPaused
	{
		get { return _isPaused; }
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnApplicationPauseOrQuit()
	{
	}

	private void OnApplicationPause(bool pause)
	{
		_isPaused = pause;
		if (pause)
		{
			OnApplicationPauseOrQuit();
		}
	}

	private void OnApplicationQuit()
	{
		OnApplicationPauseOrQuit();
	}
}
