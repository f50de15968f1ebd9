using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns a list of camera setups and keeps at most one active, addressed by index or by CameraName.
/// </summary>
public class CameraManager : CameraComponent
{
	//cameras are defined by name, it is an official way to modify indexes to point out camera with their name
	//but we will use index, to ease the coding, it is apart from the rest of the code, cause in the rest
	//that would be overkill
	//--------------------------------------------------PUBLIC---------------------------------------------------------
	public bool _debugActivated;
	[SerializeField]
	protected List<BaseCamera> _baseCameras = new List<BaseCamera>();
	//al to-be-managed camera must be within cameras array, except when they are instantiated at the beginning
	//and we assume that it's the only moment where we will need to instantiate more cameras
	//we only use cameras. a camera shake for exemple must be delt as a camera, so that its position on array can be set
	//--------------------------------------------------PROTECTED------------------------------------------------------
	protected string _currentCameraType = string.Empty;
	//--------------------------------------------------PRIVATE--------------------------------------------------------
	private int _currentCameraIndex = -1;
	private int _previousCameraIndex = -1;

	protected BaseCamera GetCurrentCamera()
	{
		if (_currentCameraIndex < 0 || _currentCameraIndex >= _baseCameras.Count)
			return null;
		return _baseCameras[_currentCameraIndex];
	}
	//------------------------------------------------------------------------------------------------------------------
	protected virtual void Awake()
	{
		// Every setup starts inactive until the first StartTransition.
		DisableComponents();
	}

	public void DisableComponents()
	{
		foreach(var camera in _baseCameras)
			camera.gameObject.SetActive(false);
	}

	public void StartTransition(int cameraIndex, Transform targetTransform = null, bool forceTransitionNow = false)
	{
		_previousCameraIndex = _currentCameraIndex;
		// cameraIndex must be within _baseCameras; it is used directly as an index.
		_currentCameraIndex = cameraIndex;
		// All setups are deactivated first, then only the chosen one is reactivated, so at most
		// one runs.
		DisableComponents();
		// The previous index is -1 only before the first switch, so the first camera always starts
		// at once, without a transition.
		if( _previousCameraIndex != -1 && !forceTransitionNow)
		{
			_baseCameras[_currentCameraIndex].gameObject.SetActive(true);
			_baseCameras[_currentCameraIndex].StartWithTransition(targetTransform);
		}
		else
		{
			_baseCameras[_currentCameraIndex].gameObject.SetActive(true);
			_baseCameras[_currentCameraIndex].StartNow(targetTransform);
		}
	}

	public BaseCamera GetCameraByName(string cameraName)
	{
		// When names repeat, the first match wins.
		int cameraIndex = _baseCameras.FindIndex(p => p.CameraName == cameraName);
		if (cameraIndex == -1)
		{
			return null;
		}
		return _baseCameras[cameraIndex];
	}
	public void StartTransition(string cameraName, Transform targetTransform = null, bool forceTransitionNow = false)
	{
		int newCameraIndex = _baseCameras.FindIndex(p => p.CameraName == cameraName);
		// An unknown name logs an error and leaves the current camera running.
		if (newCameraIndex == -1)
		{
			Debug.LogError(string.Format("Invalid cameraIndex in CameraManager (cameraName not found) - Check your cameras array or camera Name ? {0}", cameraName));
			return;
		}
		if(_debugActivated == true)
			Debug.Log(string.Format("StartTransition - {0} - {1}", cameraName, forceTransitionNow));
		StartTransition(newCameraIndex, targetTransform, forceTransitionNow);
	}
	public override void StartWithTransition(Transform targetTransform)
	{
		throw new System.NotImplementedException();
	}

	public override void StartNow(Transform targetTransform)
	{
		throw new System.NotImplementedException();
	}

	public override bool UpdateTransition(float elapsedTime)
	{
		throw new System.NotImplementedException();
	}

	protected override void UpdateCamera(float elapsedTime)
	{
		var currentCam = GetCurrentCamera();
		// Chains setups: once the current one has finished its transition and names a next camera,
		// switch to it. IsForceNextCamera makes that switch immediate.
		if (currentCam && currentCam.IsNextCamera && currentCam.IsTransitionFinished())
		{
			StartTransition(currentCam.NextCamera.CameraName, null, currentCam.IsForceNextCamera);
			// The name is recorded after the switch has started.
			_currentCameraType = currentCam.NextCamera.CameraName;
		}
	}
}
