/*
 * Moves an object along the spline tracked by a SplineFollowerData. Init sets the next, previous
 * and target points to the follower's current position. On each FixedExecute, ComputeNextPosition
 * advances the spline one step if the object has come within the follow distance of its target,
 * optionally shifting the target sideways. PhysicsTools then moves the rigidbody on the XZ plane
 * toward that target. The shorter overloads default to facing the move direction with no offset.
 */
using P31RestKit.MiniJSON;
using UnityEngine;

public class SplineFollowerPhysic
{
    private const float kf_StopMovementDistance = 0.01f;
    /// <summary>
    /// Scales run speed in the spline advance. With run speed 5, follow distance 0.5 and a fixed
    /// step of 0.02, GetNextPosition receives (5*2+0.5)*0.02 = 0.21.
    /// </summary>
    private const float kf_MoveStep = 2.0f;

    //---------------------------
    private Sellaria_GameObject mo_Object;
    private SplineFollowerData mo_SplineFollowerData;

    // Local data
    private Vector3 mv3_TargetPosition = Vector3.zero;
    private Vector3 mv3_NextPosition = Vector3.zero;
    private Vector3 mv3_PreviousPosition = Vector3.zero;

    //---------------------------
    public SplineFollowerPhysic(Sellaria_GameObject character, SplineFollowerData ao_SplineFollowerData)
    {
        mo_Object = character;
        mo_SplineFollowerData = ao_SplineFollowerData;
    }

    //--------------------------
    public void Init()
    {
        mv3_NextPosition = mo_SplineFollowerData.GetCurrentPosition();
        mv3_PreviousPosition = mv3_NextPosition;
        mv3_TargetPosition = mv3_NextPosition;
    }

    //--------------------------
    public void Update(float af_FollowDistance)
    {
    }

    //--------------------------
    public bool FixedExecute(float af_FollowDistance, float af_RunSpeed, Rigidbody ao_RigidBody)
    {
        // The return value is true only on steps where a new target was taken.
        return FixedExecute(af_FollowDistance, af_RunSpeed, ao_RigidBody, /* ab_FaceMoveDirection */ true);
    }

    //--------------------------
    public bool FixedExecute(float af_FollowDistance, float af_RunSpeed, Rigidbody ao_RigidBody, bool ab_FaceMoveDirection)
    {
        return FixedExecute(af_FollowDistance, af_RunSpeed, ao_RigidBody, ab_FaceMoveDirection, 0.0f);
    }

	//--------------------------
	public bool FixedExecute(float af_FollowDistance, float af_RunSpeed, Rigidbody ao_RigidBody, bool ab_FaceMoveDirection, float af_TangentialOffset)
	{
		//---------------------------
		// compute next position
		bool hasUpdatedNextPosition = ComputeNextPosition(af_FollowDistance, Time.fixedDeltaTime, af_RunSpeed, af_TangentialOffset);

		//---------------------------
		// launch run to position
		float f_MoveStep = 1.0f;

		// f_MoveStep is 1, so the speed equals af_RunSpeed.
		float f_Speed = f_MoveStep * af_RunSpeed;
		Vector3 v3_MoveDirection = (mv3_TargetPosition - mo_Object.GetPosition());
		// Y is zeroed so the object moves only horizontally. At the target the vector is near
		// zero, and Unity's normalized then gives zero, so no move is requested.
		v3_MoveDirection.y = 0;

		Vector3 v3_MoveVector = v3_MoveDirection.normalized * f_Speed;

		// The wanted point lies one speed-length ahead along the move direction, for example 5
		// units away at run speed 5.
		Vector3 v3_WantedPosition = mo_Object.GetPosition() + v3_MoveVector;

		// The stop distance comes from the loaded Belnono_Data settings.
		PhysicsTools.FixedMoveToMoveTarget_XZ(mo_Object, ao_RigidBody, v3_WantedPosition, f_Speed, AssetBundleJSONDataLoader<Belnono_Data>.Instance.StopMovementDistance, ab_FaceMoveDirection);

		return hasUpdatedNextPosition;
	}

    //--------------------------
    public bool ComputeNextPosition(float followDistance, float time, float af_RunSpeed, float af_TangentialOffset)
    {
        // Distance is measured on XZ only, and the 0.001 tolerance counts an exact hit as reached.
        // With follow distance 0.5, an object 0.4 away advances.
        if (VectorTools.Vector3ToXZVector2(mo_Object.GetPosition() - mv3_TargetPosition).magnitude < followDistance + 0.001f)
        {
            // The old next point is kept so that the offset direction comes from the last two
            // spline points.
            mv3_PreviousPosition = mv3_NextPosition;
            mv3_NextPosition = mo_SplineFollowerData.GetNextPosition(((af_RunSpeed * kf_MoveStep) + followDistance) * time);

            // if there is a tangential offset we compute the position offseted
            if (Mathf.Abs(af_TangentialOffset) > 0.0f)
            {
                // compute the vector for the offset
                Vector3 v3_DirectionFromPoint = (mv3_NextPosition - mv3_PreviousPosition).normalized;
                // The path direction is turned by 90 degrees about Vector3.up so it points across
                // the path. The sign of the offset picks the side.
                v3_DirectionFromPoint = VectorTools.TurnBy(v3_DirectionFromPoint, Vector3.up, 90.0f);
                v3_DirectionFromPoint = v3_DirectionFromPoint * af_TangentialOffset;
                // If the previous and next points coincide, the direction normalizes to zero and
                // the offset vanishes.
                mv3_TargetPosition = mv3_NextPosition + v3_DirectionFromPoint;
            }
            else
            {
                mv3_TargetPosition = mv3_NextPosition;
            }
            return true;
        }
        return false;
    }

    //--------------------------
    public void Reset()
    {
        // Only the next point is refreshed; the previous and target points keep their old values.
        mv3_NextPosition = mo_SplineFollowerData.GetNextPosition(0.0f);
    }
}
