/*
 * Keeps the object's forward pointing opposite a camera's view direction every frame, using the
 * main camera when none is assigned.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	[SerializeField]
	private Camera _camera;

	private Transform _cachedTransform;

	private Transform _cachedCameraTransform;

	public Camera AttachedCamera
	{
		get
		{
			return this._camera;
		}
		set
		{
			this._camera = value;
			this._cachedCameraTransform = this._camera.transform;
		}
	}

	private void Awake()
	{
		this._cachedTransform = base.transform;
		if (this._camera == null)
		{
			this._camera = Camera.main;
		}
		// Goes through the setter so the camera transform is cached before Update reads it.
		this.AttachedCamera = this._camera;
	}

	private void Update()
	{
		// Aims opposite the camera's forward direction, not at its position, so the object stays
		// parallel to the view plane.
		base.transform.LookAt(this._cachedTransform.position + this._cachedCameraTransform.rotation * Vector3.back, this._cachedCameraTransform.rotation * Vector3.up);
	}
}
