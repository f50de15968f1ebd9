/*
 * Chooses which named camera the chase should use and starts transitions to it through the base
 * CameraManager. On each UpdateCamera it switches between the riding camera and a ride-out camera
 * when the character's riding flag flips. While a side camera ("Normal" or "Left") is active, it
 * also follows the CameraSide of the current spline path. Trigger events, subscribed in OnEnable
 * and removed in OnDisable, switch to named or interest-point cameras, but only for colliders that
 * belong to the main character. StartCamera must run at the start of a run: it clears state and
 * takes the intro pose from a camera on the first path element.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChaseBelnonoCameraManager : CameraManager
{
  public enum ChaseBelnonoCameraType
  {
    LerpFollow,

    #region Cameras Sides when riding belnono and falling off
    /// <summary>
    /// Alias with the same underlying value as LerpFollow.
    /// </summary>
    RidingBelnono = LerpFollow,
    #endregion
  }

  #region cameras Name


  const string kCameraNameLeft = "Left";
  const string kCameraNameIntro = "CameraIntro";
  const string kCameraNameNormal = "Normal";
  const string kCameraRiding = "Riding";
  const string kCameraRidingOutLeft = "RidingOutLeft";
  const string kCameraRidingOutRight = "RidingOutRight";

  const string kCameraEndFail = "EndGameFail";
  const string kCameraEndWin = "EndGameWin";


  #endregion

  #region member
  /// <summary>
  /// Riding flag seen on the previous update; when it differs from the current flag, UpdateCamera
  /// changes camera.
  /// </summary>
  bool _wasRiding = false;

  /// <summary>
  /// Set by DisableUpdate and cleared by StartCamera; it stops only this class's camera selection,
  /// not the base update.
  /// </summary>
  bool _disableUpdate = false;

  /// <summary>
  /// Written in Awake, so the most recently awakened manager is the one Instance returns.
  /// </summary>
  public static ChaseBelnonoCameraManager _instance;

  [SerializeField]
  ChaseBelnonoMCControl _targetControl;

  [SerializeField]
  AttachToTransform _targetTransform;

  [SerializeField]
  Transform _frontInAnchor;
  Transform _cachedTransform;

  [SerializeField]
  Camera _mainCamera;

  /// <summary>
  /// Refilled from children in StartCamera; InterestPointEnterEvent searches it for the camera to
  /// initialise.
  /// </summary>
  List<CA_LerpCameraWithInterestPoint> _cameraWithInterestPoints = new List<CA_LerpCameraWithInterestPoint>();

  /// <summary>
  /// While riding, BackToNormalEvent still acts if the current camera name matches a camera in this
  /// list.
  /// </summary>
  [SerializeField]
  List<BaseCamera> _cameraListToIgnoreOthers = new List<BaseCamera>();
  #endregion

  #region properties
  public static ChaseBelnonoCameraManager Instance
  {
    get
    {
      return _instance;
    }
  }

  public ChaseBelnonoMCControl TargetControl
  {
    get
    {
      return _targetControl;
    }
    set
    {
      _targetControl = value;
      // The setter also retargets the attach helper to the controlled object's animator transform,
      // so the value must not be null.
      TargetTransform.TargetTransform = _targetControl.ControlledObject.po_Animator.transform;
    }
  }

  public SplineFollowerData TargetSplineFollowerData
  {
    get
    {
      return TargetControl.SplineFollowerData;
    }
  }

  public AttachToTransform TargetTransform
  {
    get
    {
      return _targetTransform;
    }
  }

  public Transform CachedTransform
  {
    get
    {
      return _cachedTransform;
    }
    set
    {
      _cachedTransform = value;
    }
  }
  #endregion

  #region logic
  protected override void Awake()
  {
    base.Awake();
    _instance = this;

    if (_targetControl != null)
    {
      // Goes through the property so that the serialized target's animator transform is attached
      // too.
      TargetControl = _targetControl;
    }

    CachedTransform = transform;
    // The manager starts on the "Normal" name without running a transition.
    _currentCameraType = kCameraNameNormal;
  }

  protected void OnEnable()
  {
    ChangeCameraTrigger.ChangeCameraEvent += ChangeCameraEvent;
    ChangeCameraTrigger.BackToNormalEvent += BackToNormalEvent;

    CameraInterestPointTrigger.InterestPointEnterEvent += InterestPointEnterEvent;
    CameraInterestPointTrigger.BackToNormalEvent += BackToNormalEvent;
  }

  protected void OnDisable()
  {
    ChangeCameraTrigger.ChangeCameraEvent -= ChangeCameraEvent;
    ChangeCameraTrigger.BackToNormalEvent -= BackToNormalEvent;

    CameraInterestPointTrigger.InterestPointEnterEvent -= InterestPointEnterEvent;
    CameraInterestPointTrigger.BackToNormalEvent -= BackToNormalEvent;
  }

  /// <summary>
  /// try to see if the character is riding or not.
  /// </summary>
  public bool IsRidingState()
  {
    return _targetControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono);
  }

  public bool IsCurrentSideCamera(string cameraName)
  {
    // Checks every side from Forward up to, but not including, Last. GetNameByCameraSide only
    // returns "Left" or "Normal", so riding, intro, end and interest-point names never count as
    // side cameras.
    for (CameraSideType camSide = CameraSideType.Forward; camSide < CameraSideType.Last; camSide++)
    {
      if (GetNameByCameraSide(camSide) == cameraName)
      {
        return true;
      }
    }

    return false;
  }

  public string GetNameByCameraSide(CameraSideType cameraSideType)
  {
    switch (cameraSideType)
    {
      case CameraSideType.Left:
        return kCameraNameLeft;
    }

    // Every side other than Left maps to the "Normal" camera.
    return kCameraNameNormal;

  }

  /// <summary>
  /// This method retrieve the camera name according to the 
  /// current side where the belnono is located.
  /// </summary>
  public string GetPathComponentCameraBySide()
  {
    return GetNameByCameraSide(_targetControl.SplineFollowerData.GetPath().CameraSide);
  }

  public string GetNameByCameraSideFromRide(CameraSideType cameraSideType)
  {
    switch (cameraSideType)
    {
      case CameraSideType.Left:
        return kCameraRidingOutLeft;
    }

    // Any side other than Left falls back to the right-hand ride-out camera.
    return kCameraRidingOutRight;
  }

  /// <summary>
  /// This method retrieve the camera name according to the 
  /// current side where the belnono is located.
  /// </summary>
  public string GetPathComponentCameraBySideFromRide()
  {
    return GetNameByCameraSideFromRide(_targetControl.SplineFollowerData.GetPath().CameraSide);
  }

  /// <summary>
  /// Start the current camera depending on the intro in 
  /// one the objects
  /// </summary>
  public void StartCamera()
  {
    _wasRiding = false;
    _disableUpdate = false;

    _cameraWithInterestPoints.Clear();
    _cameraWithInterestPoints.AddRange(GameObjectTools.GetAllComponentsInChildren<CA_LerpCameraWithInterestPoint>(gameObject.transform));

    // The intro pose comes from the first Camera found under the first generated path element, so
    // that element must exist.
    var listAllCamera = GameObjectTools.GetAllComponentsInChildren<Camera>(TrackGenerator.Instance.PathElementsObjects[0].transform);
    if (listAllCamera.Count == 0)
    {
      // With no intro camera in the level, the manager switches straight to "Normal" and skips the
      // intro.
      ChangeCameraNow(kCameraNameNormal);
      return;
    }

    Camera cam = listAllCamera[0];
    _mainCamera.fov = cam.fov;
    _cameraTransform.position = cam.transform.position;
    _cameraTransform.rotation = cam.transform.rotation;
    // The level's camera is switched off once its field of view and pose have been copied to the
    // managed camera.
    cam.gameObject.SetActive(false);

    ChangeCameraNow(kCameraNameIntro);
  }

  protected void ChangeCameraNow(string cameraSideName)
  {
    _currentCameraType = cameraSideName;

    // Same as ChangeCamera, except that true is passed as StartTransition's third argument;
    // StartCamera uses this for its first camera.
    StartTransition(_currentCameraType, null, true);
  }

  protected void ChangeCamera(string cameraSideName)
  {
    _currentCameraType = cameraSideName;

    StartTransition(_currentCameraType, null);
  }

  public void DisableUpdate()
  {
    _disableUpdate = true;
  }
  protected override void UpdateCamera(float elapsedTime)
  {
    // The base update always runs, even after DisableUpdate.
    base.UpdateCamera(elapsedTime);

    if (_disableUpdate)
      return;

    // Check if riding or not!
    bool isRiding = IsRidingState();
    // Example: when riding goes from false to true the camera switches to "Riding"; from true to
    // false it switches to RidingOutLeft or RidingOutRight, depending on the path side.
    if (isRiding != _wasRiding)
    {
      ChangeCamera(isRiding ? kCameraRiding : GetPathComponentCameraBySideFromRide());
      _wasRiding = isRiding;
    }

    // Check for side camera changes!
    if (IsCurrentSideCamera(_currentCameraType))
    {
      // Only applies while a side camera is active. For example, on "Normal" it switches to "Left"
      // when the path's side becomes Left. A ride-out camera is not a side camera, so it stays
      // until a trigger changes it.
      string newCameraType = GetPathComponentCameraBySide();
      if (_currentCameraType != newCameraType)
      {
        ChangeCamera(newCameraType);
      }
    }
  }
  public void ChangeCameraEvent(Collider collider, string cameraName)
  {
    // Camera triggers are ignored while the character is riding.
    if (IsRidingState())
    {
      return;
    }


    ChaseBelnonoMC chaseBelnonoMC = Sellaria_Collider.GetComponentFromCollider<ChaseBelnonoMC>(collider);
    if (chaseBelnonoMC == null)
    {
      return;
    }

    // Keeps the stored flag in line with the non-riding state already checked above.
    _wasRiding = false;

    ChangeCamera(cameraName);
  }

  private void BackToNormalEvent(Collider collider)
  {
    // While riding, the return to the path's side camera happens only from a camera in
    // _cameraListToIgnoreOthers; when not riding, it always happens.
    if (IsRidingState() && _cameraListToIgnoreOthers.Exists(p => p.CameraName == _currentCameraType) == false)
    {
      return;
    }

    ChaseBelnonoMC chaseBelnonoMC = Sellaria_Collider.GetComponentFromCollider<ChaseBelnonoMC>(collider);
    if (chaseBelnonoMC == null)
    {
      return;
    }

    ChangeCamera(GetPathComponentCameraBySide());
  }

  private void InterestPointEnterEvent(Collider collider, Transform interestPoint, string startInterestPointCameraName)
  {
    if (IsRidingState())
    {
      return;
    }

    ChaseBelnonoMC chaseBelnonoMC = Sellaria_Collider.GetComponentFromCollider<ChaseBelnonoMC>(collider);
    if (chaseBelnonoMC == null)
    {
      return;
    }

    BaseCamera cam = GetCameraByName(startInterestPointCameraName);
    if (cam == null)
    {
      Debug.Log(string.Format("Interest point camera with name : {0} is not found", startInterestPointCameraName));

      return;
    }

    // The lerp component is matched by GameObject and given the interest point before the
    // transition starts.
    foreach (CA_LerpCameraWithInterestPoint ca_LerpCameraWithInterestPoint in _cameraWithInterestPoints)
    {
      if (ca_LerpCameraWithInterestPoint.gameObject == cam.gameObject)
      {
        //  Camera is found!
        ca_LerpCameraWithInterestPoint.Init(interestPoint);
        ChangeCamera(startInterestPointCameraName);
        return;
      }
    }

    Debug.Log(string.Format("CA_LerpCameraWithInterestPoint missing component on : {0}", startInterestPointCameraName));
  }

  public void StartCameraWin()
  {
    // End cameras call StartTransition directly without updating _currentCameraType, so
    // UpdateCamera still checks the previous name unless DisableUpdate was called.
    StartTransition(kCameraEndWin);
  }

  public void StartCameraFail()
  {
    StartTransition(kCameraEndFail);
  }
  #endregion
}
