/*
 * Snapshot of a Transform's world and local position, rotation and scale; CopyFrom fills all six
 * fields, taking world scale from lossyScale.
 */
using UnityEngine;

public class SavedTransform
{
	public Vector3 Position;
	public Quaternion Rotation;
	public Vector3 Scale;
	public Vector3 LocalPosition;
	public Quaternion LocalRotation;
	public Vector3 LocalScale;

	//===============================================================================
	public void CopyFrom(Transform transform)
	{
		Position = transform.position;
		Rotation = transform.rotation;
		Scale = transform.lossyScale;
		LocalPosition = transform.localPosition;
		LocalRotation = transform.localRotation;
		LocalScale = transform.localScale;
	}
}
