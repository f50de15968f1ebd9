/*
 * Holds a local position, rotation and scale snapshot. It can be copied from a Transform or
 * another snapshot, written back onto a Transform's local values with Apply, or filled by
 * interpolating between two poses. The instance Lerp overloads write into this object, and the
 * static overloads write into the passed object, which must not be null. Vector3.Lerp and
 * Quaternion.Lerp clamp the percent to 0 to 1.
 */
using UnityEngine;

//THIS CLASS HAS THE SAME PROPERTIES OF SELLARIA_TRANSFORM, BUT UTILIZES LOCALLY DEFINED TRANSFORM

public class Sellaria_LocalTransform
{
	// ---------------------------------------- MEMBER VARIABLES ----------------------------------------
	private Vector3		mv3_LocalPosition;
	private Quaternion	mo_LocalRotation;
	private Vector3		mv3_LocalScale;

	public Sellaria_LocalTransform()
	{
	}


	/// <summary>
	/// Copies the transform's values at call time; later changes to that transform are not seen.
	/// </summary>
	public Sellaria_LocalTransform(Transform ao_Transform)
	{
		localPosition = ao_Transform.localPosition;
		localRotation = ao_Transform.localRotation;
		localScale = ao_Transform.localScale;
	}


	/// <summary>
	/// Copies the three values from another snapshot; the two objects then change independently.
	/// </summary>
	public Sellaria_LocalTransform(Sellaria_LocalTransform ao_Transform)
	{
		localPosition = ao_Transform.localPosition;
		localRotation = ao_Transform.localRotation;
		localScale = ao_Transform.localScale;
	}


	public Vector3 localPosition
	{
		get { return mv3_LocalPosition; }
		set { mv3_LocalPosition = value; }
	}


	public Quaternion localRotation
	{
		get { return mo_LocalRotation; }
		set { mo_LocalRotation = value; }
	}


	public Vector3 localScale
	{
		get { return mv3_LocalScale; }
		set { mv3_LocalScale = value; }
	}


	/// <summary>
	/// Local values are written to the target's local position, rotation and scale, so the
	/// applied pose is relative to the target's parent.
	/// </summary>
	public void Apply(Transform ao_Transform)
	{
		//Note: applying to Transform, so we're using localPosition
		ao_Transform.localPosition = localPosition;
		ao_Transform.localRotation = localRotation;
		ao_Transform.localScale = localScale;
	}


	/// <summary>
	/// Blends the local values of two live transforms and overwrites this snapshot. Example:
	/// positions (0,0,0) and (4,0,0) at 0.25 give (1,0,0); a percent of 1.5 clamps to 1 and gives
	/// the end pose.
	/// </summary>
	public void Lerp(Transform ao_TransformStart, Transform ao_TransformEnd, float af_Percent)
	{
		Vector3		v3_Position = Vector3.Lerp(ao_TransformStart.localPosition, ao_TransformEnd.localPosition, af_Percent);
		// Quaternion.Lerp returns a normalized rotation, so the result is a valid rotation even
		// halfway between distant orientations.
		Quaternion	o_Rotation = Quaternion.Lerp(ao_TransformStart.localRotation, ao_TransformEnd.localRotation, af_Percent);
		Vector3		v3_LocalScale = Vector3.Lerp(ao_TransformStart.localScale, ao_TransformEnd.localScale, af_Percent);

		localPosition = v3_Position;
		localRotation = o_Rotation;
		localScale = v3_LocalScale;
	}


	/// <summary>
	/// Writes into the referenced snapshot's properties; the ref is never reassigned, so the same
	/// object the caller passed is changed.
	/// </summary>
	public static void Lerp(ref Sellaria_LocalTransform ao_Transform, Transform ao_TransformStart, Transform ao_TransformEnd, float af_Percent)
	{
		Vector3		v3_Position = Vector3.Lerp(ao_TransformStart.localPosition, ao_TransformEnd.localPosition, af_Percent);
		Quaternion	o_Rotation = Quaternion.Lerp(ao_TransformStart.localRotation, ao_TransformEnd.localRotation, af_Percent);
		Vector3		v3_LocalScale = Vector3.Lerp(ao_TransformStart.localScale, ao_TransformEnd.localScale, af_Percent);

		ao_Transform.localPosition = v3_Position;
		ao_Transform.localRotation = o_Rotation;
		ao_Transform.localScale = v3_LocalScale;
	}


	/// <summary>
	/// The start is a live transform and the end a stored snapshot, as when blending from the
	/// current pose toward a saved one.
	/// </summary>
	public void Lerp(Transform ao_TransformStart, Sellaria_LocalTransform ao_TransformEnd, float af_Percent)
	{
		Vector3		v3_Position = Vector3.Lerp(ao_TransformStart.localPosition, ao_TransformEnd.localPosition, af_Percent);
		Quaternion	o_Rotation = Quaternion.Lerp(ao_TransformStart.localRotation, ao_TransformEnd.localRotation, af_Percent);
		Vector3		v3_LocalScale = Vector3.Lerp(ao_TransformStart.localScale, ao_TransformEnd.localScale, af_Percent);

		localPosition = v3_Position;
		localRotation = o_Rotation;
		localScale = v3_LocalScale;
	}


	/// <summary>
	/// Works purely on snapshots, so no Transform needs to exist while blending.
	/// </summary>
	public static void Lerp(ref Sellaria_LocalTransform ao_Transform, Sellaria_LocalTransform ao_TransformStart, Sellaria_LocalTransform ao_TransformEnd, float af_Percent)
	{
		Vector3		v3_Position = Vector3.Lerp(ao_TransformStart.localPosition, ao_TransformEnd.localPosition, af_Percent);
		Quaternion	o_Rotation = Quaternion.Lerp(ao_TransformStart.localRotation, ao_TransformEnd.localRotation, af_Percent);
		Vector3		v3_LocalScale = Vector3.Lerp(ao_TransformStart.localScale, ao_TransformEnd.localScale, af_Percent);

		ao_Transform.localPosition = v3_Position;
		ao_Transform.localRotation = o_Rotation;
		ao_Transform.localScale = v3_LocalScale;
	}
}
