/*
 * Attached to a camera, it moves one particle emitter onto each touch the InputController has
 * assigned, in list order, and stops the remaining emitters from emitting; nothing changes while
 * the game is paused.
 */
using UnityEngine;

public class TouchIndicator : MonoBehaviour {
	private Camera mo_camera;
  public ParticleEmitter mo_touchIndicatorEffect;
  public ParticleEmitter[] mto_touchIndicatorEffects;
  // Use this for initialization
  void Start () 
  {
    mo_camera = GetComponent<Camera>();
		DebugTools.Assert(mo_camera!=null,string.Format("Side Scrolling camera \"{0}\" Has no main camera\n",gameObject.name));
	}
	
	// Update is called once per frame
	void Update () 
	{
    if (GameFlowManager.IsPaused()){
      return;
    }
    int emitterIndex = 0;
    foreach(ParticleEmitter emitter in mto_touchIndicatorEffects){
      if (emitterIndex < InputController.GetInstance().AssignedTouches.Count){
        Vector3 pos = mo_camera.ScreenToWorldPoint(InputController.GetInstance().AssignedTouches[emitterIndex].GetTouchInfo().GetPosition());
        // Depth is forced to 75 after conversion, so every indicator sits on the same plane.
        pos.z = 75.0f;
        emitter.transform.position = pos;
        emitter.emit = true;
        emitterIndex++;
      }
      else {
        emitter.emit = false;
      }
    }
	  
	}
}
