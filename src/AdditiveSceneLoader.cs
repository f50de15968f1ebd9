/*
 * Loads a named scene additively, on top of the scenes already open, when this component wakes,
 * after asserting that a name is set. Its per-frame hooks only return early while the game is
 * paused.
 */
using UnityEngine;

public class AdditiveSceneLoader : MonoBehaviour {

		public string msz_SceneToLoad;
		
		//   Init
		// ========================================================
		protected virtual void Awake( )
		{
				DebugTools.Assert( msz_SceneToLoad != null && msz_SceneToLoad != string.Empty, string.Format("AdditiveSceneLoader {0} Has no msz_SceneToLoad\n", gameObject.name) ) ;

				// Runs in Awake, so the extra scene is requested before this object's Start.
				Application.LoadLevelAdditive( msz_SceneToLoad ) ;
		}
		
		// Use this for initialization
		protected virtual void Start ()
		{

		}

		protected virtual void OnDestroy() {
		}
	
	    // Update is called once per frame
	    protected virtual void Update ()
	    {
				if( GameFlowManager.IsPaused() )
				{
						return ;
				}
				
    
	    }
	    
	    protected virtual void FixedUpdate ()
	    {
				if( GameFlowManager.IsPaused() )
				{
						return ;
				}

	    }
}
