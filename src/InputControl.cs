/*
 * Base component for on-screen touch controls. Awake caches the transform and collider and folds
 * the inspector list of control modes into a bit mask. Each frame, subclasses read the touches
 * that the InputController singleton has assigned to them. Helpers test touches against the
 * collider's bounds through every camera, report the first pressed or swiped assigned touch, and
 * forward axis values to the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputControl : MonoBehaviour {
  protected Transform mo_Transform;
  public bool mb_TakeTouch;
  public enum eControlMode {
    ke_None = -1,
    ke_Normal,
    ke_Cutscene,
    ke_Pause,
    ke_Count,
    }
  Collider mo_Collider;
  public eControlMode[] mte_ActiveControlModes = null;
  int mi_ActiveControlModesFlags = 0;
  
  public Buttons.eButtonID me_MappedButton = Buttons.eButtonID.ke_None;
  
  public enum eAxis {
    ke_None = -1,
    ke_A,
    ke_B,
    ke_C,
    ke_Count,
    }
  
  public eAxis me_MappedAxis = eAxis.ke_None;
  
  protected virtual void Awake() {
    mo_Transform = transform;
    
    for (int i = 0; i < mte_ActiveControlModes.Length; i++) {
      // Each mode sets bit (mode & 31), which keeps the shift inside an int; for modes {ke_Normal,
      // ke_Pause} the mask is 1 | 4 = 5.
      mi_ActiveControlModesFlags |= 1 << ((int)mte_ActiveControlModes[i] & 31);
    }
    mo_Collider = GetComponent<Collider>();
  }
  
  protected virtual void Start() {
  }
  protected virtual void OnDestroy(){
  }
  
  public Collider GetCollider() {
    return mo_Collider;
  }
  
  protected virtual void Update() {
  }
  
  protected virtual void FixedUpdate() {
  }
  
  protected virtual void LateUpdate() {
  }
  public bool HasTouchInZone(){
    // Cameras are tried from last to first, and the first hit ends the search. The test uses the
    // collider's axis-aligned world bounds, so a touch can count on a corner outside a rounder
    // shape.
    for (int camIndx = Camera.allCameras.Length-1;camIndx>=0;camIndx--){
      Camera tCam = Camera.allCameras[camIndx];
      foreach (TouchInfo touch in InputController.GetInstance().GetTouchList()) {
        Ray ray = tCam.ScreenPointToRay(touch.GetPosition());
        if (GetCollider().bounds.IntersectRay(ray)){
          return true;
        }
      }
    }
    return false;
  }
  public bool IsTouchInZone(Vector2 av2_touchPosition){
    for (int camIndx = Camera.allCameras.Length-1;camIndx>=0;camIndx--){
      Camera tCam = Camera.allCameras[camIndx];
      Ray ray = tCam.ScreenPointToRay(av2_touchPosition);
      if (GetCollider().bounds.IntersectRay(ray)){
        return true;
      }
    }
    return false;
  }
  public List<InputController.sAssignedTouch> AssignedTouches{
    get{
      return InputController.GetInstance().GetAssignedTouches(this);
    }
  }
  
  /// <summary>
  /// With mask 5 and current mode ke_Pause (2), flag is 4 and 4 &amp; 5 = 4, so the control counts
  /// as active.
  /// </summary>
  private bool IsInActiveMode() {
    int flag = 1 << (int)InputController.GetInstance().CurrentMode;
    
    if ((flag & mi_ActiveControlModesFlags) > 0) {
      return true;
    }
    return false;
  }
  
  /// <summary>
  /// Both components are negated before forwarding, so (0.3, -1) arrives as (-0.3, 1), and the
  /// value is sent under me_MappedAxis.
  /// </summary>
  public virtual void SetAxis(eAxis axis, Vector2 value) {
    value.x = -value.x;
    value.y = -value.y;
    InputController.GetInstance().SetAxis(me_MappedAxis, value);
  }
  
  public void EnableCollider(bool ab_Enable){
    mo_Collider.enabled = ab_Enable;
  }
  public bool IsColliderEnabled(){ return mo_Collider.enabled;}
  public bool HasTouchPressed(){
    if (AssignedTouches!=null){
      foreach(InputController.sAssignedTouch AST in AssignedTouches){
        TouchInfo tInfo = AST.GetTouchInfo();
        if (tInfo.IsPressed()){
          return true;
        }
      }
    }
    return false;
  }
  public bool GetTouchPressDir(out Vector2 side){
    side = Vector2.zero;
    if (AssignedTouches!=null){
      foreach(InputController.sAssignedTouch AST in AssignedTouches){
        TouchInfo tInfo = AST.GetTouchInfo();
        if (tInfo.IsPressed()){
          // Only the first pressed assigned touch is used; side stays zero and false is returned
          // when no touch is pressed.
          side = tInfo.GetPosition()-GamelibConstants.kCenterScreenPosition;
          return true;
        }
      }
    }
    return false;
  }
  public bool GetTouchSwipped(out Vector2 direction){
    direction = Vector2.zero;
    if (AssignedTouches!=null){
      foreach(InputController.sAssignedTouch AST in AssignedTouches){
        TouchInfo tInfo = AST.GetTouchInfo();
        if (tInfo.IsSwiped()){
          direction = tInfo.GetSwipeDirection();
          return true;
        }
      }
    }
    return false;
  }
}
