/*
 * Moves a camera from the pose it had at StartWithTransition toward a single target camera's pose
 * and FOV. At the same time it blends a SpeedParameterComponent's values from their saved start
 * toward _speedParameterFinal. UpdateCamera is empty, so the camera only moves during
 * UpdateTransition. When enabled with _mustDetachCamera, the camera is unparented, and OnDisable
 * puts back the saved parent.
 */
using System;
using UnityEngine;

public class LerpToCamera : CameraComponent
{
	public event Action TransitionIsFinishedEvent;

	[SerializeField]
	private SpeedParameterComponent _speedParameterComponent;

	[SerializeField]
	private GameTimer _defaultTransitionTimer = new GameTimer(1, false);

	[SerializeField]
	private Camera _targetCamera;

	[SerializeField]
	private AnimationCurve _curveTransition = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));

	[SerializeField]
	private SpeedParameterInfo _speedParameterFinal = new SpeedParameterInfo(0, 0, 0);

	[SerializeField]
	private bool _isOnlyPositionAndFOV = true;

	[SerializeField]
	private bool _mustDetachCamera = true;

	private Transform _targetTransform;
	private float _transitionStartFOV;
	private SavedTransform _transitionStartTransform = new SavedTransform();
	private SpeedParameterInfo _speedParameterStart = new SpeedParameterInfo();
	private Transform _parentCamera;
	private Camera _camera;

	//===============================================================================
	public void Awake()
	{
		_camera = _cameraTransform.GetComponent<Camera>();
		// The target camera may be left empty here and supplied later through Init;
		// UpdateTransition needs it.
		if (_targetCamera)
		{
			_targetTransform = _targetCamera.transform;
		}
	}

	//===============================================================================
	private void OnEnable()
	{
		if (_mustDetachCamera)
		{
			// The parent is remembered so that OnDisable can restore it; unparenting keeps the
			// camera's world pose.
			_parentCamera = _cameraTransform.parent;
			_cameraTransform.parent = null;
		}
	}

	//===============================================================================
	private void OnDisable()
	{
		if (_mustDetachCamera)
		{
			_cameraTransform.parent = _parentCamera;
		}
	}

	//===============================================================================
	public void Init(Camera targetCamera)
	{
		_targetCamera = targetCamera;
		_targetTransform = _targetCamera.transform;
	}

	//===============================================================================
	protected override void UpdateCamera(float elapsedTime)
	{
	}

	//===============================================================================
	public override void StartWithTransition(Transform targetTransform)
	{
		_defaultTransitionTimer.Restart();
		_transitionStartTransform.CopyFrom(_cameraTransform);
		_transitionStartFOV = _camera.fieldOfView;
		// The speed values at the start are saved as the origin for LerpSpeed.
		_speedParameterStart.CopyFrom(_speedParameterComponent.Info);
	}

	//===============================================================================
	public override void StartNow(Transform targetTransform)
	{

	}

	//===============================================================================
	public override bool UpdateTransition(float elapsedTime)
	{
		bool isDone = _defaultTransitionTimer.UpdateTimer(elapsedTime);
		float timeRatio = _defaultTransitionTimer.GetCurrentRatio();
		float transitionRatio = _curveTransition.Evaluate(timeRatio);

		// In this mode only position is blended and the camera's rotation is left as it is.
		if (_isOnlyPositionAndFOV)
		{
			_cameraTransform.position = Vector3.Lerp(_transitionStartTransform.Position, _targetTransform.position, transitionRatio);
		}
		else
		{
			VectorTools.LerpTransform(ref _cameraTransform, _transitionStartTransform, _targetTransform, transitionRatio);
		}

		_speedParameterComponent.Info.LerpSpeed(_speedParameterStart, _speedParameterFinal, transitionRatio);

		// Unlike position, the FOV here follows the curved transitionRatio.
		_camera.fieldOfView = Mathf.Lerp(_transitionStartFOV, _targetCamera.fieldOfView, transitionRatio);

		// The event is raised on each call in which the timer reports done.
		if (isDone && TransitionIsFinishedEvent!=null)
		{
			TransitionIsFinishedEvent();
		}
		return isDone;
	}
}
