/*
 * Keeps a target Transform and passes this object's transform and the target to
 * Tools.AttachObjectToTarget whenever it is set; Awake runs an inspector-assigned target through
 * that setter.
 */
using UnityEngine;

public class AttachToTransform : MonoBehaviour
{
	[SerializeField]
	private Transform _targetTransform;

	public Transform TargetTransform
	{
		set 
		{
			_targetTransform = value;
			Tools.AttachObjectToTarget(transform, _targetTransform);
		}
	}

	public Vector3 TargetPosition
	{
		get
		{
			return _targetTransform.position;
		}
	}

	public Quaternion TargetRotation
	{
		get
		{
			return _targetTransform.rotation;
		}
	}

	public void Awake()
	{
		if (_targetTransform != null)
			TargetTransform = _targetTransform;
	}
}
