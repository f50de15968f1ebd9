/*
 * Places a camera between two reference cameras by a factor from GetDistanceFactor, blending
 * position, rotation and field of view. Each camera update follows that in-between pose directly.
 * A transition first snapshots the live pose and FOV in StartWithTransition, then UpdateTransition
 * moves from that snapshot toward the same in-between pose as the timer runs. StartWithTransition
 * must come before UpdateTransition, since the snapshot and the timer restart happen there.
 */
using UnityEngine;

public abstract class LerpBetweenCamera : CameraComponent
{
	[SerializeField]
	protected GameTimer _defaultTransitionTimer = new GameTimer(1, false);

	[SerializeField]
	private AnimationCurve _transitionCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));

	[SerializeField]
	private Camera _firstCamera;

	[SerializeField]
	private Camera _secondCamera;

	[SerializeField]
	protected bool _isLocalLerp = true;

	[SerializeField]
	protected bool _disableFOV;

	private Transform _firstTransform;
	private Transform _secondTransform;
	private float _transitionStartFOV;
	private SavedTransform _transitionStartTransform = new SavedTransform();
	private Camera _camera;

	//===============================================================================
	public void Awake()
	{
		// The field of view is written on this Camera, so _cameraTransform must carry one.
		_camera = _cameraTransform.GetComponent<Camera>();
		// Both reference cameras are read here, so both must be assigned before Awake.
		_firstTransform = _firstCamera.transform;
		_secondTransform = _secondCamera.transform;
	}

	//===============================================================================
	protected abstract float GetDistanceFactor();

	//===============================================================================
	protected override void UpdateCamera(float elapsedTime)
	{
		// 0 gives the first camera's pose and 1 the second's; Unity's Lerp clamps, so 0.25 puts
		// the camera a quarter of the way from first to second.
		float distanceFactor = GetDistanceFactor();

		if (_isLocalLerp)
		{
			// When both references are the same transform, the pose is copied directly instead of
			// being blended.
			if (_firstTransform != _secondTransform)
			{
				_cameraTransform.localPosition = Vector3.Lerp(_firstTransform.localPosition, _secondTransform.localPosition, distanceFactor);
				_cameraTransform.localRotation = Quaternion.Lerp(_firstTransform.localRotation, _secondTransform.localRotation, distanceFactor);
			}
			else
			{
				_cameraTransform.localPosition = _firstTransform.localPosition;
				_cameraTransform.localRotation = _firstTransform.localRotation;
			}
			// The subclass hook runs after blending; it gets the local rotation here and the world
			// rotation in the other branch.
			_cameraTransform.localRotation = GetTargetRotation(_cameraTransform.localRotation);
		}
		else
		{
			_cameraTransform.position = Vector3.Lerp(_firstTransform.position, _secondTransform.position, distanceFactor);
			_cameraTransform.rotation = Quaternion.Lerp(_firstTransform.rotation, _secondTransform.rotation, distanceFactor);
			_cameraTransform.rotation = GetTargetRotation(_cameraTransform.rotation);
		}

		// With _disableFOV set, the camera keeps whatever field of view it already has.
		if (!_disableFOV)
		{
			_camera.fieldOfView = Mathf.Lerp(_firstCamera.fieldOfView, _secondCamera.fieldOfView, distanceFactor);
		}
	}

	//===============================================================================
	public override void StartWithTransition(Transform targetTransform)
	{
		_defaultTransitionTimer.Restart();
		// This snapshot is the fixed start point that every later UpdateTransition blends from.
		_transitionStartTransform.CopyFrom(_cameraTransform);
		_transitionStartFOV = _camera.fieldOfView;
	}

	//===============================================================================
	public override void StartNow(Transform targetTransform)
	{

	}

	//===============================================================================
	protected virtual Quaternion GetTargetRotation(Quaternion targetCameraRotation)
	{
		return targetCameraRotation;
	}

	//===============================================================================
	protected virtual Quaternion GetTargetRotationInTransition(Quaternion targetCameraRotation)
	{
		return targetCameraRotation;
	}

	//===============================================================================
	public override bool UpdateTransition(float elapsedTime)
	{
		// The timer's completion flag is passed back to the caller as the return value.
		bool isDone = _defaultTransitionTimer.UpdateTimer(elapsedTime);
		float timeRatio = _defaultTransitionTimer.GetCurrentRatio();
		// The curve shapes position and rotation, while the FOV below uses the raw timeRatio and
		// so changes linearly with time.
		float transitionRatio = _transitionCurve.Evaluate(timeRatio);
		float distanceFactor = GetDistanceFactor();

		// Only a holder for target values; only the fields of the branch taken get filled.
		SavedTransform targetTransform = new SavedTransform();
		if (_isLocalLerp)
		{
			targetTransform.LocalPosition = Vector3.Lerp(_firstTransform.localPosition, _secondTransform.localPosition, distanceFactor); // target position
			// For example, a start x of 0, a target x of 10 and a transitionRatio of 0.3 give x =
			// 3.
			_cameraTransform.localPosition = Vector3.Lerp(_transitionStartTransform.LocalPosition, targetTransform.LocalPosition, transitionRatio);
		}
		else
		{
			targetTransform.Position = Vector3.Lerp(_firstTransform.position, _secondTransform.position, distanceFactor); // target position
			_cameraTransform.position = Vector3.Lerp(_transitionStartTransform.Position, targetTransform.Position, transitionRatio);
		}

		if (_firstTransform != _secondTransform)
		{
			targetTransform.Rotation = Quaternion.Lerp(_firstTransform.rotation, _secondTransform.rotation, distanceFactor);	// target rotation
		}
		else
		{
			targetTransform.Rotation = _firstTransform.rotation;
		}
		// This hook is separate from GetTargetRotation, so a subclass can treat rotation
		// differently during a transition.
		targetTransform.Rotation = GetTargetRotationInTransition(targetTransform.Rotation);

		// The rotation is blended in world space whatever _isLocalLerp says.
		_cameraTransform.rotation = Quaternion.Lerp(_transitionStartTransform.Rotation, targetTransform.Rotation, transitionRatio);

		if (!_disableFOV)
		{
			float targetFOV = Mathf.Lerp(_firstCamera.fieldOfView, _secondCamera.fieldOfView, distanceFactor);
			_camera.fieldOfView = Mathf.Lerp(_transitionStartFOV, targetFOV, timeRatio);
		}
		return isDone;
	}
}
