/*
 * Places the camera on the camera spline at the same relative progress the main character has
 * along its own spline, and aims it between the character and an interest point. Init must supply
 * the PathComponent and interest point before any update. GetMCCharacterSplineRatio finds the
 * character's distance along the main-character spline, divides it by the spline length and remaps
 * it through _delatRatio. That ratio chooses the camera spline position and, through
 * _lookAtOnInterestPointRatio, how far the aim shifts toward the interest point.
 */
using UnityEngine;

public class CameraOnSpline : CameraComponent
{
	[SerializeField]
	private SpeedParameterComponent _speedParameterCamera;
	[SerializeField]
	private Transform _mcTransform;

	private Transform _parentCamera;
	private PathComponent _pathComponent;
	private Transform _interestPoint;

	private Quaternion _startTransitionRotation;
	private Quaternion _endTransitionRotation;

	[SerializeField]
	private GameTimer _defaultTransitionTimer = new GameTimer(duration: 1f, initialTimeAtMax: false);

	[SerializeField]
	private bool _mustDetachCamera = true;

	[SerializeField]
	private AnimationCurve _delatRatio = new AnimationCurve(
		new Keyframe(0f, 0f, 0f, 1f),
		new Keyframe(1f, 1f, 1f, 0f));

	[SerializeField]
	private AnimationCurve _lookAtOnInterestPointRatio = new AnimationCurve(
		new Keyframe(0f, 0f, 0f, 1f),
		new Keyframe(1f, 1f, 1f, 0f));
	[SerializeField]
	private float _speedForMobileTarget = 2;

	private SavedTransform _transitionStartPosition = new SavedTransform();


	public void Init(PathComponent pathComponent, Transform interestPoint)
	{
		_pathComponent = pathComponent;
		_interestPoint = interestPoint;
	}

	private void OnEnable()
	{
		// The old parent is stored so OnDisable can restore it; while detached, the parent's
		// movement no longer carries the camera.
		if (_mustDetachCamera)
		{
			_parentCamera = _cameraTransform.parent;
			_cameraTransform.parent = null;
		}
	}

	private void OnDisable()
	{
		if (_mustDetachCamera)
		{
			_cameraTransform.parent = _parentCamera;
		}
	}

	public override void StartWithTransition(Transform targetTransform)
	{
		_defaultTransitionTimer.Restart();
		_transitionStartPosition.CopyFrom(_cameraTransform);

		_defaultTransitionTimer.Restart();
		_startTransitionRotation = _cameraTransform.rotation;
	}

	public override void StartNow(Transform targetTransform)
	{

	}

	public float GetMCCharacterSplineRatio()
	{
		SplineFrom3DPoint mcSpline = _pathComponent.GetSpline(SplineType.eMainCharacter);
		float deltaD = float.MaxValue;
		Vector3 pos = Vector3.zero;
		float mcDistOnSpline = mcSpline.CompareDistanceOfNearestPosition(_mcTransform.position, ref deltaD, ref pos);
		// For example, the character 30 units along a 120-unit spline gives 0.25 before the curve
		// remaps it.
		float ratio = mcDistOnSpline / mcSpline.GetMaxSplineDistance();
		return _delatRatio.Evaluate(ratio);
	}

	protected Vector3 GetPositionLookAt()
	{
		float ratio = _lookAtOnInterestPointRatio.Evaluate(GetMCCharacterSplineRatio());

		// A ratio of 0 aims at the character, 1 aims at the interest point and 0.5 aims at their
		// midpoint.
		return ratio * _interestPoint.position + (1 - ratio) * _mcTransform.position;
	}

	protected override void UpdateCamera(float elapsedTime)
	{
		SplineFrom3DPoint cameraSpline = _pathComponent.GetSpline(SplineType.eCameraSpline);

		// Ratio times the camera spline's length gives a distance along it, and TransformPoint
		// turns the local point into world space.
		Vector3 targetPosition = cameraSpline.transform.TransformPoint(cameraSpline.GetSplinePosition(GetMCCharacterSplineRatio() * cameraSpline.GetMaxSplineDistance()));

		float sqrDistanceToTargetPosition = (targetPosition - _cameraTransform.position).sqrMagnitude;

		// The lerp fraction scales with a speed computed from the squared gap, so the catch-up
		// rate depends on how far behind the camera is.
		_cameraTransform.position = Vector3.Lerp(_cameraTransform.position, targetPosition, elapsedTime * _speedParameterCamera.ComputeSpeed(sqrDistanceToTargetPosition));
		Vector3 targetLookPosition = GetPositionLookAt();

		Quaternion targetRotation = Quaternion.LookRotation(targetLookPosition - _cameraTransform.position);
		_cameraTransform.rotation = Quaternion.Lerp(_cameraTransform.rotation, targetRotation, elapsedTime * _speedForMobileTarget);

		return;
	}

	public override bool UpdateTransition(float elapsedTime)
	{
		bool ended = _defaultTransitionTimer.UpdateTimer(elapsedTime);

		SplineFrom3DPoint cameraSpline = _pathComponent.GetSpline(SplineType.eCameraSpline);
		Vector3 targetPosition = cameraSpline.transform.TransformPoint(cameraSpline.GetSplinePosition(GetMCCharacterSplineRatio() * cameraSpline.GetMaxSplineDistance()));
		// Blending from the saved start rather than the current position lets the timer ratio
		// alone set progress.
		_cameraTransform.position = Vector3.Lerp(_transitionStartPosition.Position, targetPosition, _defaultTransitionTimer.GetCurrentRatio());

		Vector3 targetLookPosition = GetPositionLookAt();
		Quaternion targetRotation = Quaternion.LookRotation(targetLookPosition - _cameraTransform.position);
		_cameraTransform.rotation = Quaternion.Lerp(_startTransitionRotation, targetRotation, _defaultTransitionTimer.GetCurrentRatio());

		return ended;
	}
}
