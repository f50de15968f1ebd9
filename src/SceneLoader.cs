/*
 * Each frame, advances a serialized timer and, once it reports true, asks GameFlowManager to load
 * the configured scene, with a loading screen only when one is named.
 */
using UnityEngine;


public class SceneLoader : MonoBehaviour 
{
	[SerializeField] private string _sceneToLoad;
	[SerializeField] private string _loadingScreenResourceName;

	[SerializeField] protected GameTimer _timer = new GameTimer(10f, false);

	public virtual void Start() {	}

	public virtual void Update()
	{
		if (_timer.UpdateTimer(Time.deltaTime))
		{
			// load the scene
			if (_loadingScreenResourceName != null && _loadingScreenResourceName.Length > 0)
			{
				GameFlowManager.LoadScene(_sceneToLoad, _loadingScreenResourceName);		
			}
			else
			{
				// Reached when the loading screen name is null or empty.
				GameFlowManager.LoadScene(_sceneToLoad);		
			}
		}
	}

} // SceneLoader
