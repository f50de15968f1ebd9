/*
 * A camera component that eases toward a Zone_Camera's settings. StartTransition records the start
 * and target field of view, offset and X/Y limits. Update then calls UpdateTransition each
 * unpaused frame, which eases the field of view and offset with EaseInOutQuad and the X/Y limits
 * with EaseNone, and then snaps everything to the targets once the zone's transition time has
 * passed. Z limits are not eased and take the zone's values only at the end.
 */
using UnityEngine;


public class Sellaria_Camera : Sellaria_GameObject {

    /// <summary>
    /// Serializable so it can be edited as a nested inspector field. Each side of each axis has an
    /// enable flag and a value.
    /// </summary>
    [System.Serializable]
    public class CameraBoundaries
    {
        public bool mb_YMinimum;
        public float mf_YMinimum;

        public bool mb_YMaximum;
        public float mf_YMaximum;

        public bool mb_XMinimum;
        public float mf_XMinimum;

        public bool mb_XMaximum;
        public float mf_XMaximum;

        public bool mb_ZMinimum;
        public float mf_ZMinimum;

        public bool mb_ZMaximum;
        public float mf_ZMaximum;

        /// <summary>
        /// Copies values field by field into this instance, so start and target snapshots do not
        /// alias the camera's or the zone's live objects.
        /// </summary>
        public void Copy(CameraBoundaries ao_OtherCameraBoundaries)
        {
            mb_YMinimum = ao_OtherCameraBoundaries.mb_YMinimum;
            mf_YMinimum = ao_OtherCameraBoundaries.mf_YMinimum;

            mb_YMaximum = ao_OtherCameraBoundaries.mb_YMaximum;
            mf_YMaximum = ao_OtherCameraBoundaries.mf_YMaximum;

            mb_XMinimum = ao_OtherCameraBoundaries.mb_XMinimum;
            mf_XMinimum = ao_OtherCameraBoundaries.mf_XMinimum;

            mb_XMaximum = ao_OtherCameraBoundaries.mb_XMaximum;
            mf_XMaximum = ao_OtherCameraBoundaries.mf_XMaximum;

            mb_ZMinimum = ao_OtherCameraBoundaries.mb_ZMinimum;
            mf_ZMinimum = ao_OtherCameraBoundaries.mf_ZMinimum;

            mb_ZMaximum = ao_OtherCameraBoundaries.mb_ZMaximum;
            mf_ZMaximum = ao_OtherCameraBoundaries.mf_ZMaximum;
        }
    }


    /// <summary>
    /// May be left empty. Awake then falls back to a Camera on the same GameObject.
    /// </summary>
    [SerializeField] private Camera mo_Camera = null;
    public Camera po_Camera { get {return mo_Camera;} set {mo_Camera = value;} }

    protected Transform mo_CameraTransform = null;

    private Vector3 mv3_Offset;
    /// <summary>
    /// Only Awake and UpdateTransition write the offset, since the setter is private.
    /// </summary>
    public Vector3 GetOffset() {return mv3_Offset;}
    private void SetOffset(Vector3 av3_Offset) {mv3_Offset = av3_Offset;}

	/// <summary>
	/// Awake replaces this with the camera's real fov.
	/// </summary>
	private float mf_FOV = 110.0f;
	private float GetFOV() {return mf_FOV;}
	private void SetFOV(float af_FOV)
	{
		mf_FOV = af_FOV;
		// Writes through to the Unity camera, so each eased value takes effect immediately.
		po_Camera.fov = mf_FOV;
	}

    private Chrono mo_TransitionChrono = new Chrono();
    private float mf_TransitionTime;

    private bool mb_Transitionning;
    private bool IsTransitionning() {return mb_Transitionning;}

    private float mf_StartFOV;
    private float mf_TargetFOV;
    private Vector3 mv3_StartOffset;
    private Vector3 mv3_TargetOffset;

    /// <summary>
    /// The live boundaries, returned by GetCameraBoundaries and rewritten in place during a
    /// transition.
    /// </summary>
    public CameraBoundaries mo_CameraBoundaries;
    private CameraBoundaries mo_StartCameraBoundaries = new CameraBoundaries();
    private CameraBoundaries mo_TargetCameraBoundaries = new CameraBoundaries();

    protected override void Awake()
    {
        base.Awake();

        if (mo_Camera == null)
        {
            mo_Camera = GetComponent<Camera>();
        }
        
        DebugTools.Assert(mo_Camera != null, string.Format("Sellaria_Camera {0} has no mo_Camera\n", gameObject.name));

        mo_CameraTransform = mo_Camera.transform;
        
        // Syncs the cached FOV with the camera, so the first transition starts from the real
        // value.
        SetFOV(mo_Camera.fov);
        SetOffset(Vector3.zero);
    }

    public CameraBoundaries GetCameraBoundaries() { return mo_CameraBoundaries; }
    
    protected void Update()
    {
        if (GameFlowManager.IsPaused())
        {
            return;
        }
        
        // Because of the paused return above, a transition freezes while the game is paused.
        if (IsTransitionning())
        {
            UpdateTransition(Time.deltaTime);
        }
    }

    /// <summary>
    /// Start values are read from the live state, so a call made mid-transition restarts from the
    /// partly eased values.
    /// </summary>
    public void StartTransition(Zone_Camera ao_CameraZone)
    {
        mo_TransitionChrono.Reset();
        mo_TransitionChrono.Start();

        mf_TransitionTime = ao_CameraZone.GetTransitionTime();

        // Snapshots are taken so that the live boundaries can be overwritten while the start
        // values stay fixed.
        mo_StartCameraBoundaries.Copy(GetCameraBoundaries());
        mo_TargetCameraBoundaries.Copy(ao_CameraZone.GetCameraBoundaries());

        // A disabled side starts from the camera's current position. For example, with mb_XMaximum
        // false and the camera at x = 12, the start XMaximum becomes 12.
        mo_StartCameraBoundaries.mf_XMaximum = mo_StartCameraBoundaries.mb_XMaximum ? mo_StartCameraBoundaries.mf_XMaximum : GetPosition().x;
        mo_StartCameraBoundaries.mf_XMinimum = mo_StartCameraBoundaries.mb_XMinimum ? mo_StartCameraBoundaries.mf_XMinimum : GetPosition().x;

        mo_StartCameraBoundaries.mf_YMaximum = mo_StartCameraBoundaries.mb_YMaximum ? mo_StartCameraBoundaries.mf_YMaximum : GetPosition().y;
        mo_StartCameraBoundaries.mf_YMinimum = mo_StartCameraBoundaries.mb_YMinimum ? mo_StartCameraBoundaries.mf_YMinimum : GetPosition().y;

        // Target enable flags apply at once, so the target's enabled sides constrain the camera
        // while their values are still easing.
        mo_CameraBoundaries.mb_XMaximum = mo_TargetCameraBoundaries.mb_XMaximum;
        mo_CameraBoundaries.mb_XMinimum = mo_TargetCameraBoundaries.mb_XMinimum;

        mo_CameraBoundaries.mb_YMaximum = mo_TargetCameraBoundaries.mb_YMaximum;
        mo_CameraBoundaries.mb_YMinimum = mo_TargetCameraBoundaries.mb_YMinimum;

        mf_StartFOV = GetFOV();
        mv3_StartOffset = GetOffset();

        mf_TargetFOV = ao_CameraZone.GetFOV();
        mv3_TargetOffset = ao_CameraZone.GetOffset();

        mb_Transitionning = true;
    }

    private void UpdateTransition(float af_Time)
    {
        // Time is read before the chrono advances, so each frame uses the time reached by the end
        // of the previous one. For example, with a 1.0 s transition and 0.4 s frames, it eases at
        // 0, 0.4 and 0.8, then snaps at 1.2. A time of 0 or less snaps on the first update.
        if (mo_TransitionChrono.GetTime() < mf_TransitionTime)
        {
            //UPDATE FOV      
            SetFOV(Equations.EaseInOutQuad(mo_TransitionChrono.GetTime(),mf_StartFOV, mf_TargetFOV - mf_StartFOV, mf_TransitionTime));
        
            //UPDATE OFFSET
            Vector3 lv3_Offset = GetOffset();

            lv3_Offset.x = Equations.EaseInOutQuad(mo_TransitionChrono.GetTime(),mv3_StartOffset.x, mv3_TargetOffset.x - mv3_StartOffset.x, mf_TransitionTime);
            lv3_Offset.y = Equations.EaseInOutQuad(mo_TransitionChrono.GetTime(), mv3_StartOffset.y, mv3_TargetOffset.y - mv3_StartOffset.y, mf_TransitionTime);
            lv3_Offset.z = Equations.EaseInOutQuad(mo_TransitionChrono.GetTime(),mv3_StartOffset.z, mv3_TargetOffset.z - mv3_StartOffset.z, mf_TransitionTime);

            SetOffset(lv3_Offset);

            //UPDATE CAMERA BOUNDARIES
            mo_CameraBoundaries.mf_XMaximum = Equations.EaseNone(mo_TransitionChrono.GetTime(), mo_StartCameraBoundaries.mf_XMaximum, mo_TargetCameraBoundaries.mf_XMaximum - mo_StartCameraBoundaries.mf_XMaximum, mf_TransitionTime);
            mo_CameraBoundaries.mf_XMinimum = Equations.EaseNone(mo_TransitionChrono.GetTime(), mo_StartCameraBoundaries.mf_XMinimum, mo_TargetCameraBoundaries.mf_XMinimum - mo_StartCameraBoundaries.mf_XMinimum, mf_TransitionTime);

            mo_CameraBoundaries.mf_YMaximum = Equations.EaseNone(mo_TransitionChrono.GetTime(), mo_StartCameraBoundaries.mf_YMaximum, mo_TargetCameraBoundaries.mf_YMaximum - mo_StartCameraBoundaries.mf_YMaximum, mf_TransitionTime);
            mo_CameraBoundaries.mf_YMinimum = Equations.EaseNone(mo_TransitionChrono.GetTime(), mo_StartCameraBoundaries.mf_YMinimum, mo_TargetCameraBoundaries.mf_YMinimum - mo_StartCameraBoundaries.mf_YMinimum, mf_TransitionTime);

            // This is always true inside this branch. The transition ends in the else branch on a
            // later frame.
            mb_Transitionning = mo_TransitionChrono.GetTime() < mf_TransitionTime;

            mo_TransitionChrono.Update(af_Time);
        }
        else
        {
            // Snaps to the exact targets, because the last eased frame stops short of them.
            SetFOV(mf_TargetFOV);
            SetOffset(mv3_TargetOffset);

            // Also brings the zone's Z limits and flags, which were not eased.
            mo_CameraBoundaries.Copy(mo_TargetCameraBoundaries);
            mb_Transitionning = false;
        }
    }
}
