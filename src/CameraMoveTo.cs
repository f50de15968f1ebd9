/*
 * Moves the camera to _target's position and, during a transition, also blends the shared
 * SpeedParameterComponent's Info toward _speedParameterFinal. StartWithTransition saves the start
 * position and the current Info values. Each transition tick then lerps both by the same timer
 * ratio. After that, UpdateCamera keeps easing toward the target unless _stopWhenReached is set,
 * in which case the camera stays where the transition left it.
 */
using UnityEngine;

public class CameraMoveTo : CameraComponent
{
	[SerializeField]
	private SpeedParameterComponent _speedParameterComponent;
	[SerializeField]
	private Transform _target;
	[SerializeField]
	private bool _stopWhenReached = false;
	Vector3 _transitionStartPosition;
	[SerializeField]
	private GameTimer _transitionTimer = new GameTimer(duration: 1f, initialTimeAtMax: false);
	[SerializeField]
	private float _speedUpdate = 5f;
	private SpeedParameterInfo _speedParameterStart = new SpeedParameterInfo();
	[SerializeField]
	private SpeedParameterInfo _speedParameterFinal = new SpeedParameterInfo(0, 0, 0);


	protected override void UpdateCamera(float elapsedTime)
	{
		if (_stopWhenReached)
			return;
		_cameraTransform.position = Vector3.Lerp(_cameraTransform.position, _target.position, elapsedTime * _speedUpdate);
	}

	public override void StartWithTransition(Transform targetTransform)
	{
		if (_target == null)
			_target = targetTransform;
		_transitionStartPosition = _cameraTransform.position;
		_transitionTimer.Restart();
		// _speedParameterStart is its own instance filled here, so the blend start stays fixed
		// while Info is rewritten each tick.
		_speedParameterStart.CopyFrom(_speedParameterComponent.Info);
	}

	public override void StartNow(Transform targetTransform)
	{
		if (_target == null)
			_target = targetTransform;
		_cameraTransform.position = _target.position;
	}

	public override bool UpdateTransition(float elapsedTime)
	{
		var ended = _transitionTimer.UpdateTimer(elapsedTime);
		_cameraTransform.position = Vector3.Lerp(_transitionStartPosition, _target.position, _transitionTimer.GetCurrentRatio());
		_speedParameterComponent.Info.LerpSpeed(_speedParameterStart, _speedParameterFinal, _transitionTimer.GetCurrentRatio());
		return ended;
	}

	/// <summary>
	/// stopWhenReached defaults to true here, unlike the serialized field's default of false.
	/// </summary>
	public void Init(Transform target, bool stopWhenReached = true)
	{
		_target = target;
		_stopWhenReached = stopWhenReached;
	}
}
