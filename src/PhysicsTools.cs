/*
 * Physics helpers: a collision layer mask read from the project's layer collision matrix, a launch
 * velocity for an arc through a chosen apex, a collision impulse magnitude, and per-step movers
 * that steer a Sellaria_GameObject toward a target. All the movers share one speed rule. They
 * differ in how they apply it: a rigidbody velocity change in 3D, the same change limited to the
 * XZ plane, or a direct position write.
 */
using UnityEngine;

public class PhysicsTools
{
	public PhysicsTools ()
	{
	}
	
	/// <summary>
	/// Sets bit i for each layer 0 to 31 that has a name and does not ignore collisions with
	/// ai_Layer; unnamed layers stay out. Including layer 31 sets the sign bit, which makes the
	/// result negative.
	/// </summary>
	public static int GetCollisionLayerMask(int ai_Layer)
	{
		int li_ReturnMask = 0;
		int li_SrcLayer= ai_Layer;
		
		for (int i = 0; i < 32; ++i)
		{
			if ((LayerMask.LayerToName(i) != string.Empty) && !Physics.GetIgnoreLayerCollision(li_SrcLayer,i))
			{
				li_ReturnMask |= 1 << (i & 31);
			}
		}
		
		return li_ReturnMask;
	}
	
	public static Vector3 GetLaunchSpeed(Vector3 av3_StartPosition, Vector3 av3_Target, float af_HeightAboveTarget)
	{		
		// Only the magnitude of Physics.gravity is used, not its direction.
		return GetLaunchSpeed(av3_StartPosition, av3_Target, af_HeightAboveTarget, Physics.gravity.magnitude);
	}
	
	public static Vector3 GetLaunchSpeed(Vector3 av3_StartPosition, Vector3 av3_Target, float af_HeightAboveTarget, float af_Gravity)
	{
		// Height the projectile rises from the start to its peak. With start y 0, target y 2 and
		// 3 above the target, the apex is 5 above start and this is 5.
		float lf_BallisticHeight = af_HeightAboveTarget - (av3_StartPosition.y - av3_Target.y);
		
		// T0 is the fall time from the apex down to the target and T1 the rise time from the start
		// up to the apex, both from h = g t^2 / 2. If the start is more than af_HeightAboveTarget
		// above the target, lf_BallisticHeight is negative and T1 becomes NaN.
		float delta_y0 = af_HeightAboveTarget;
		float lf_T0 = Mathf.Sqrt(2*delta_y0/af_Gravity);
		float lf_T1 = Mathf.Sqrt(2*lf_BallisticHeight/af_Gravity);
		
		float lf_TotalTravelTime = lf_T0 + lf_T1;
		
		
		Vector3 lv3_LaunchSpeed = Vector3.zero;
		
		// First we get L1, the vertical component of the launch speed
		lv3_LaunchSpeed.y = af_Gravity * lf_T1; 
		
		// Then we get the horizontal component
		Vector3 lv3_HorizontalOffset = av3_Target - av3_StartPosition;
		// Drops the vertical part so that distance and direction are measured in the horizontal
		// plane.
		lv3_HorizontalOffset.y = 0;
		
		float lf_HorizontalOffsetMagnitude = lv3_HorizontalOffset.magnitude;
		
		// Horizontal speed stays constant over the whole flight. With gravity 10, start y 0,
		// target y 2, 3 above the target and 10 units apart horizontally: T0 ≈ 0.775, T1 = 1,
		// vertical speed 10, horizontal speed 10 / 1.775 ≈ 5.6.
		float lf_HorizontalSpeed = lf_HorizontalOffsetMagnitude / lf_TotalTravelTime;
		
		Vector3 lv3_Horizontal = lv3_HorizontalOffset.normalized * lf_HorizontalSpeed;
		
		
		lv3_LaunchSpeed += lv3_Horizontal;

		return lv3_LaunchSpeed;
	}
	
	
	/// <summary>
	/// Returns j = -(1 + e)(v · n) / ((n · n)(1/m1 + 1/m2)), and a mass of zero or less counts as
	/// infinite, with inverse mass 0. Example: m1 1, m2 0, n (0, 1), v (0, -2), e 0.5 gives 3 / 1 =
	/// 3. Because of the n · n term, j times n is the same for any length of normal.
	/// </summary>
	public static float GetImpulseMagnitude(float af_MassObject1, float af_MassObject2, Vector2 av2_ImpactNormal, Vector2 av2_ImpactVelocity, float af_ImpactElasticity)
	{
		DebugTools.Assert(af_MassObject1 > 0 || af_MassObject2 > 0, "At least one object needs a positive mass");
		
		// allow infinite mass object !
		float lfInvMassObject1 = (af_MassObject1 <= 0) ? 0: 1.0f/af_MassObject1;
		float lfInvMassObject2 = (af_MassObject2 <= 0) ? 0: 1.0f/af_MassObject2;
		
		float lf_Dot = -(1.0f+af_ImpactElasticity) * Vector2.Dot(av2_ImpactVelocity, av2_ImpactNormal);
		float lf_DotNormalNormal = Vector2.Dot(av2_ImpactNormal, av2_ImpactNormal *(lfInvMassObject1+lfInvMassObject2));
		return lf_Dot/lf_DotNormalNormal;
	}


	public static bool FixedMoveToMoveTarget(Sellaria_GameObject ao_GameObject, Rigidbody ao_RigidBody, Vector3 av3_MoveTarget, float af_moveSpeed, float af_MinMoveThreshold)
	{
		return FixedMoveToMoveTarget(ao_GameObject, ao_RigidBody, av3_MoveTarget, af_moveSpeed, af_MinMoveThreshold, true);
	}

	/// <summary>
	/// Sets the rigidbody's velocity straight to the desired value with a VelocityChange of desired
	/// minus current, which ignores mass. Once the target is within af_MinMoveThreshold the desired
	/// speed is zero, so the body is stopped and true is returned. Speeds are derived from
	/// Time.fixedDeltaTime, which assumes one call per physics step.
	/// </summary>
	public static bool FixedMoveToMoveTarget(Sellaria_GameObject ao_GameObject, Rigidbody ao_RigidBody, Vector3 av3_MoveTarget, float af_MoveSpeed, float af_MinMoveThreshold, bool ab_FaceMovementDirection)
	{
		bool lb_TargetReached = false;
		
		Vector3 lv3_TargetDelta = av3_MoveTarget - ao_GameObject.GetPosition();		
		float lfDesiredSpeedMagnitude = 0f;
		
		float lfTargetDeltaMagnitude = lv3_TargetDelta.magnitude;
		if (lfTargetDeltaMagnitude > af_MinMoveThreshold)
		{ 
			if (ab_FaceMovementDirection)
			{
				ao_GameObject.FaceDirection(lv3_TargetDelta);
			}
			
			
			// Example: speed 5 and fixedDeltaTime 0.02 give 0.1 per step. At 0.15 away, which is
			// not above 0.2, the desired speed becomes 0.15 * 0.5 / 0.02 = 3.75, covering half the
			// gap (0.075) this step.
			float lfTargetDistPerFrame = af_MoveSpeed * Time.fixedDeltaTime;
			
			// make a smooth landing
			if (lfTargetDeltaMagnitude > (2.0f *lfTargetDistPerFrame)) 
			{
				//moveTarget is far away, just go at moveSpeed
				lfDesiredSpeedMagnitude = af_MoveSpeed;
			}
			else
			{
				//moveTarget will be reached by the end of the next frame, so go a little slower
				lfDesiredSpeedMagnitude = (lfTargetDeltaMagnitude *0.5f)/Time.fixedDeltaTime;
			}
		}
		else
		{
			lb_TargetReached = true;
		}

		// Normalizing a zero vector gives zero, so a body sitting exactly on the target gets no
		// desired velocity.
		Vector3 lv_DesiredSpeed = lfDesiredSpeedMagnitude *lv3_TargetDelta.normalized;
		
		Vector3 lv_CurrentVelocity = ao_RigidBody.velocity;
		Vector3 lv_AppliedForce = lv_DesiredSpeed -lv_CurrentVelocity;
		ao_RigidBody.AddForce(lv_AppliedForce, ForceMode.VelocityChange);

		return lb_TargetReached;
	}
	
	
	public static bool FixedMoveToMoveTarget_XZ(Sellaria_GameObject ao_GameObject, Rigidbody ao_RigidBody, Vector3 av3_MoveTarget, float af_moveSpeed, float af_MinMoveThreshold)
	{
		return FixedMoveToMoveTarget_XZ(ao_GameObject, ao_RigidBody, av3_MoveTarget, af_moveSpeed, af_MinMoveThreshold, true);
	}

	/// <summary>
	/// Same speed rule as FixedMoveToMoveTarget, but planar: the delta's y is zeroed, and the
	/// distance checked against the threshold comes from VectorTools.DistanceBetween_XZ.
	/// </summary>
	public static bool FixedMoveToMoveTarget_XZ(Sellaria_GameObject ao_GameObject, Rigidbody ao_RigidBody, Vector3 av3_MoveTarget, float af_MoveSpeed, float af_MinMoveThreshold, bool ab_FaceMovementDirection)
	{
		bool lb_TargetReached = false;
		
		Vector3 lv3_TargetDelta = av3_MoveTarget - ao_GameObject.GetPosition();
		lv3_TargetDelta.y = 0f;
		
		float lfDesiredSpeedMagnitude = 0f;
		
		float lfTargetDeltaMagnitude = VectorTools.DistanceBetween_XZ(ao_GameObject.GetPosition(), av3_MoveTarget);
		if (lfTargetDeltaMagnitude > af_MinMoveThreshold)
		{ 
			if (ab_FaceMovementDirection)
			{
				ao_GameObject.FaceDirection_XZ(lv3_TargetDelta);
			}
			
			
			float lfTargetDistPerFrame = af_MoveSpeed * Time.fixedDeltaTime;
			
			// make a smooth landing
			if (lfTargetDeltaMagnitude > (2.0f *lfTargetDistPerFrame)) 
			{
				//moveTarget is far away, just go at moveSpeed
				lfDesiredSpeedMagnitude = af_MoveSpeed;
			}
			else
			{
				//moveTarget will be reached by the end of the next frame, so go a little slower
				lfDesiredSpeedMagnitude = (lfTargetDeltaMagnitude *0.5f)/Time.fixedDeltaTime;
			}
		}
		else
		{
			lb_TargetReached = true;
		}
		
		Vector3 lv_DesiredSpeed = lfDesiredSpeedMagnitude *lv3_TargetDelta.normalized;
		
		Vector3 lv_CurrentVelocity = ao_RigidBody.velocity;
		Vector3 lv_AppliedForce = lv_DesiredSpeed -lv_CurrentVelocity;
		// Zeroing y leaves the body's vertical velocity untouched, so gravity keeps acting on it
		// while it steers.
		lv_AppliedForce.y = 0f;
		ao_RigidBody.AddForce(lv_AppliedForce, ForceMode.VelocityChange);
		
		return lb_TargetReached;
	}


	public static bool FixedMoveToMoveTarget(Sellaria_GameObject ao_GameObject, Vector3 av3_MoveTarget, float af_moveSpeed, float af_MinMoveThreshold)
	{
		return FixedMoveToMoveTarget(ao_GameObject, av3_MoveTarget, af_moveSpeed, af_MinMoveThreshold, true);
	}

	/// <summary>
	/// Variant without a rigidbody: it moves by the desired speed times fixedDeltaTime through
	/// SetPosition, so physics forces play no part. Within the threshold the position is written
	/// back unchanged.
	/// </summary>
	public static bool FixedMoveToMoveTarget(Sellaria_GameObject ao_GameObject, Vector3 av3_MoveTarget, float af_MoveSpeed, float af_MinMoveThreshold, bool ab_FaceMovementDirection)
	{
		bool lb_TargetReached = false;
		
		Vector3 lv3_TargetDelta = av3_MoveTarget - ao_GameObject.GetPosition();		
		float lfDesiredSpeedMagnitude = 0f;
		
		float lfTargetDeltaMagnitude = lv3_TargetDelta.magnitude;
		if (lfTargetDeltaMagnitude > af_MinMoveThreshold)
		{ 
			if (ab_FaceMovementDirection)
			{
				ao_GameObject.FaceDirection(lv3_TargetDelta);
			}
			
			
			float lfTargetDistPerFrame = af_MoveSpeed * Time.fixedDeltaTime;
			
			// make a smooth landing
			if (lfTargetDeltaMagnitude > (2.0f *lfTargetDistPerFrame)) 
			{
				//moveTarget is far away, just go at moveSpeed
				lfDesiredSpeedMagnitude = af_MoveSpeed;
			}
			else
			{
				//moveTarget will be reached by the end of the next frame, so go a little slower
				lfDesiredSpeedMagnitude = (lfTargetDeltaMagnitude *0.5f)/Time.fixedDeltaTime;
			}
		}
		else
		{
			lb_TargetReached = true;
		}
		
		Vector3 lv_DesiredSpeed = lfDesiredSpeedMagnitude *lv3_TargetDelta.normalized;
		
		Vector3 lv_CurrentPosition = ao_GameObject.GetPosition();
		lv_CurrentPosition += (lv_DesiredSpeed * Time.fixedDeltaTime);
		ao_GameObject.SetPosition(lv_CurrentPosition);

		return lb_TargetReached;
	}
}
