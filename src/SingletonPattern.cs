using UnityEngine;

public class SingletonPattern<T> : MonoBehaviour where T : Component
{
	///////////////////////////////////
	// Singleton for Unity3D
	///////////////////////////////////
	protected static T _instance;
	public bool IsTheSingleton = true;
	
	public static string SingletonName{
		get
		{
			return typeof(T).ToString() + "Singleton" ;
		}
	}
	
	private static T Instantiate()
	{
		GameObject go = new GameObject(SingletonName);
		return go.AddComponent<T>();
	}

	public static bool IsValid()
	{
		return _instance != null;
	}
	
	// returns the instance of this singleton.
	public static T Instance
	{
		get
		{
			// Instantiate's result is not used. _instance is expected to have been set by Awake
			// during AddComponent.
			if(_instance == null) 
			{
				SingletonPattern<T>.Instantiate();
				_instance.gameObject.name = SingletonName;
				if (_instance == null && (_instance as ManagerSingleton<T>).IsTheSingleton)
				{
					Debug.LogError("ManagerSingleton - The ManagerSingleton " + typeof(T).ToString()  + " is not overriding correctly the Awake VIRTUAL function. Please do it to prevent null pointer !");
				}
				
			}
			return _instance; 
		}
	}
	
	// Awake must on virtual in order to be rewrite and add function.
	protected virtual void Awake()
	{
		// As in ManagerSingleton, the first instance with IsTheSingleton set claims the slot. A
		// duplicate is demoted and still runs Init.
		if(_instance == null)
		{
			if(IsTheSingleton) {
				_instance = this as T;
			}
			Init();
		} 
		else if(IsTheSingleton) {
			Debug.LogError("ManagerSingleton - " + typeof(T).ToString()   + " - you have two singleton of this type - please disable one, currently I disable the second one automatically");
			IsTheSingleton = false;
			Init();
		}
	}
	// usually the awake function is used in order to add some specific component first and initialize functions 
	protected virtual void Init() {}
	///////////////////////////////////
}
