/*
 * Captures a transform's world position and rotation but its local scale. Apply writes them back
 * the same way, so the scale is relative to whatever parent the target has.
 */
using UnityEngine;

/// <summary>
/// World-space pose snapshot, unlike Sellaria_LocalTransform which stores local values.
/// </summary>
public class Sellaria_Transform
{
	// ---------------------------------------- MEMBER VARIABLES ----------------------------------------
	private Vector3			mv3_Position;
	private Quaternion		mo_Rotation;
	private Vector3			mv3_LocalScale;

	
	public Sellaria_Transform()
	{
	}


	public Sellaria_Transform(Transform ao_Transform)
	{
		// World position and rotation are captured here, unlike the local snapshot class.
		pv3_Position = ao_Transform.position;
		po_Rotation = ao_Transform.rotation;
		pv3_LocalScale = ao_Transform.localScale;
	}


	public Vector3 pv3_Position
	{
		get { return mv3_Position; }
		set{ mv3_Position = value; }
	}

	public Quaternion po_Rotation
	{
		get { return mo_Rotation; }
		set { mo_Rotation = value; }
	}

	public Vector3 pv3_LocalScale
	{
		get { return mv3_LocalScale; }
		set { mv3_LocalScale = value; }
	}

	// ---------------------------------------- PUBLIC FUNCTIONS ----------------------------------------
	public void Apply(Transform ao_Transform)
	{
		ao_Transform.position = pv3_Position;
		ao_Transform.rotation = po_Rotation;
		// Scale stays local because Transform has no settable world scale.
		ao_Transform.localScale = pv3_LocalScale;
	}
}
