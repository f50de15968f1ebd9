/*
 * When the first touch assigned to this control is tapped, it sends me_TouchTargetID with a world
 * position to the InputController. That position is the fixed target transform's position if one
 * is set, otherwise the point where the touch hits this control.
 */
using UnityEngine;

public class TouchTargetSetter : InputControl {
  public Transform mo_TouchTarget;
  public TouchTargets.eTouchTargetID me_TouchTargetID;
	protected override void Awake () {
    base.Awake();
	}
	
	protected override void Start () {
    base.Start();
	}
  
  protected override void OnDestroy() {
    base.OnDestroy();
  }
  
  protected override void Update () {
    base.Update();
    if (GameFlowManager.IsPaused()){
      return;
    }
    if (AssignedTouches.Count>0){
      InputController.sAssignedTouch assignedTouch = AssignedTouches[0];
      TouchInfo touchInf = assignedTouch.GetTouchInfo();
      if (touchInf.IsTapped()){
        if (null != mo_TouchTarget){
          InputController.GetInstance().SendTouchTarget(me_TouchTargetID,mo_TouchTarget.position);
        }
        else {
          InputController.sTouchCollision touchCollision = new InputController.sTouchCollision();
          // The touch is re-cast through the camera it belongs to, and the hit is used only if it
          // lands on this control rather than on another one in front.
          if (InputController.GetInstance().CollideTouchPoint(touchInf.GetPosition(),assignedTouch.GetCamera(),ref touchCollision )){
            if (touchCollision.o_CollidedControl == this){
              InputController.GetInstance().SendTouchTarget(me_TouchTargetID,touchCollision.o_HitInfo.point);
            }
          }
        }
      }
    }
  }
}
