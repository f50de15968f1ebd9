/*
 * Button that loads the scene named msz_level, with an optional loading-screen prefab resource,
 * when a single touch is released over its collider.
 */
using UnityEngine;

public class LoadLevelButton : InputControl {
  
  public string msz_level;
  public string msz_loadingScreenPrefabResource;
  public TextMesh mo_buttonText;
  
  bool mb_load = false;
	private enum eState{
		up,
		down,
	}
	private eState me_state;
  // Use this for initialization
  protected override void Awake () {
    base.Awake ();
	}
	
	protected override void Start () {
    base.Start();
    me_state = eState.up;
    DebugTools.Assert(msz_level!=null,string.Format("{0} Load Level Button does not have a level string!\n",gameObject.name));
	}
  protected override void OnDestroy() {
    base.OnDestroy();
  }
  protected override void Update () {
    // A load requested on the previous frame runs here, and this frame's touch handling is
    // skipped.
    if (mb_load){
      GameFlowManager.LoadScene(msz_level,msz_loadingScreenPrefabResource);
      mb_load = false;
      return;
    }
    base.Update();
    switch(me_state){
    case eState.up:{
      if (AssignedTouches.Count>0){
        me_state = eState.down;
      }
    }break;
    case eState.down:{
      if (AssignedTouches.Count>0){
        // Only a lone touch can trigger the load; a release outside the zone leaves the state down
        // until all assigned touches are gone.
        if (AssignedTouches.Count == 1){
          if (AssignedTouches[0].GetTouchInfo().IsReleased()){
            if (IsTouchInZone(AssignedTouches[0].GetTouchInfo().GetPosition())){
              mb_load = true;
              me_state = eState.up;
            }
          }
        }
      }
      else {
        me_state = eState.up;
      }
    }break;
    }
	}
	
}
