/*
 * Debug readout for a target and a camera. Each fixed step stores squared displacement divided by
 * the step length, then remembers the new positions.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplaySpeed : MonoBehaviour {

	public float _realSpeed = 0.0f;
	public Transform _target = null;
	Vector3 _lastTargetPosition = Vector3.zero;
	public float _cameraSpeed;
	public Transform _camera;
	Vector3 _lastCameraPosition = Vector3.zero;

	void Start () {
	}

	void FixedUpdate () {
		// Both last positions start at zero, so the first values measure from the world origin.
		_cameraSpeed = (_camera.position - _lastCameraPosition).sqrMagnitude / Time.fixedDeltaTime;
		_lastCameraPosition = _camera.position;

		_realSpeed = (_target.position - _lastTargetPosition).sqrMagnitude / Time.fixedDeltaTime;
		_lastTargetPosition = _target.position;
	}

}
