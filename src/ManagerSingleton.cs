using UnityEngine;

//This is a simple Singleton which be used in order to be attach on a GameObject and being accessible into it.
//IMPORTANT : If you add a Awake function, don't forget to tell IsTheSingleton to False in order to prevent null pointer.
public class ManagerSingleton<T> : MonoBehaviour where T : Component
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

	//Create an instance on all scene.
	public static void Instantiate()
	{
		if(_instance != null)
			return;

		GameObject go = new GameObject(SingletonName);
		T component = go.AddComponent<T>();
		if(component == null)
		{
			Debug.LogError("ManagerSingleton does not support generics monobehaviour (" + typeof(T).ToGenericTypeString() + ") except if you added manually in the scene first... because Unity3D Add Component function does not support Generics Mono Behaviour.");
			return;
		}
        // If _instance is set here but its IsTheSingleton is false, a subclass Awake most likely
        // changed the flag without calling through correctly, so this is logged.
        if (_instance != null && !(_instance as ManagerSingleton<T>).IsTheSingleton)
		{
			Debug.LogError("ManagerSingleton - The ManagerSingleton " + typeof(T).ToString()  + " is not overriding correctly the Awake VIRTUAL function. Please do it to prevent null pointer !");
		}
	}

	public static bool IsValid()
	{
		return _instance != null;
	}

	//Return the Instance of the T class
	public static T Instance
	{
		// The first access creates the object on demand, so Instance does not return null unless
		// AddComponent failed.
		get
		{
			Instantiate();
			return _instance;
		}
	}
	
	// Awake must on virtual in order to be rewrite and add function.
	// on this function, we check if another singleton has already been assigned , if yes, disable it 
	protected virtual void Awake()
	{
		// The first instance with IsTheSingleton set takes the slot. Any later one is demoted but
		// still runs Init.
		if(_instance == null)
		{
			if(IsTheSingleton)
			{
				_instance = this as T;
			}
		}
		else if(IsTheSingleton) 
		{
			Debug.LogError("ManagerSingleton - " + typeof(T).ToString()   + " - you have two singleton of this type - please disable one, currently I disable the second one automatically");
			IsTheSingleton = false;
		}
		Init();
	}

	// usually the awake function is used in order to add some specific component first and initialize functions 
	protected virtual void Init() {}
	///////////////////////////////////
}
