/*
 * Tap button: a single touch released over its collider invokes the optional callback set with
 * SetButtonCallback, then reports me_MappedButton as pressed to the InputController.
 */
using UnityEngine;

public class StandardButton : InputControl {
  public delegate void ButtonCallback();
  
  enum eState{
    ke_Up,
    ke_Down
    }
  
  eState me_State;

  ButtonCallback mo_ButtonCallback;

  protected override void Awake () {
    base.Awake ();
    me_State = eState.ke_Up;
  }
  
  protected override void Start () {
    base.Start();
  }
  protected override void OnDestroy() {
    base.OnDestroy();
  }
  public void SetButtonCallback(ButtonCallback ao_ButtonCallback){
    mo_ButtonCallback = ao_ButtonCallback;
  }
  
  protected override void Update () {
    base.Update();
    // While a scene is loading the state machine is frozen, so a press cannot fire mid-load.
    if (GameFlowManager.IsLoading()){
      return;
    }
    switch(me_State){
    case eState.ke_Up:{
      if (AssignedTouches.Count>0){
        me_State = eState.ke_Down;
      }
    }break;
    case eState.ke_Down:{
      if (AssignedTouches.Count>0){
        if (AssignedTouches.Count == 1){
          if (AssignedTouches[0].GetTouchInfo().IsReleased()){
            if (IsTouchInZone(AssignedTouches[0].GetTouchInfo().GetPosition())){
              me_State = eState.ke_Up;
              // The callback runs before the mapped button is reported, in the same frame.
              if (null!=mo_ButtonCallback){mo_ButtonCallback();}
              
              InputController.GetInstance().ButtonDown(me_MappedButton);
              
            }
          }
        }
      }
      else {
        // Losing every assigned touch cancels the press without firing.
        me_State = eState.ke_Up;
      }
    }break;
    }
  }
  protected override void LateUpdate() {
    
  }
}
