/*
 * Each LateUpdate, places the camera on a lane spline near the target, turned to the path's
 * heading. The target's sideways offset from the spline shifts the camera by up to
 * kMaxPositionOffset and turns it by up to kf_MaxRotation. Both limits are reached at a
 * perpendicular distance of 1.5 and eased in at fixed rates per second. Nothing happens while the
 * game is paused or no target is set.
 */
using UnityEngine;

public class ToxicityChallengeCamera : Sellaria_Camera
{
	public const float kCameraAdjustmentDeadZone = 1f;

	public const float kPerpendicularDistanceForMaxPositionOffset = 1.5f;

	public const float kMaxPositionOffset = 0.95f;

	public const float kf_MaxRotation = 5f;

	public const float kf_PerpendicularDistanceForMaxRotationOffset = 1.5f;

	private const float kf_PositionOffsetCorrectionSpeed = 2.85f;

	private const float kf_RotationOffsetCorrectionSpeed = 15f;

	[SerializeField]
	private Transform _target;

	[SerializeField]
	private ToxicityChallengeMC _mc;

	/// <summary>
	/// Kept between frames: inside the dead zone the offsets are not updated and keep their last
	/// values.
	/// </summary>
	private Vector3 mv3_PositionOffset;

	private float mf_RotationOffset;

	public Transform Target
	{
		get
		{
			return _target;
		}
		set
		{
			_target = value;
		}
	}

	public ToxicityChallengeMC MC
	{
		get
		{
			return _mc;
		}
		set
		{
			_mc = value;
		}
	}

	protected void LateUpdate()
	{
		if (GameFlowManager.IsPaused() || !(Target != null))
		{
			return;
		}
		Quaternion rotation = Quaternion.identity;
		SplineFollowerData splineFollowerData = MC.po_SplineFollowerData;
		if (splineFollowerData != null)
		{
			PathComponent path = splineFollowerData.GetPath();
			if (path != null)
			{
				Vector3 splinePosition;
				Vector3 splineNextPosition;
				// Always projects onto the eToxicityChallengeLane_03 spline of the MC's current
				// path.
				ManagerSingleton<TrackGenerator>.Instance.GetProjectedSplinePositions(path, SplineType.eToxicityChallengeLane_03, Target.position, 2f, out splinePosition, out splineNextPosition);
				Vector2 targetXZ = VectorTools.Vector3ToXZVector2(Target.position);
				Vector2 splineDirectionXZ = VectorTools.Vector3ToXZVector2(splineNextPosition - splinePosition).normalized;
				// Splits the target's XZ offset from the spline point into an along-track part and
				// the perpendicular remainder in perpendicularOffset.
				Vector2 alongSplineOffset = VectorTools.Project(targetXZ - VectorTools.Vector3ToXZVector2(splinePosition), splineDirectionXZ);
				Vector2 perpendicularOffset = targetXZ - (alongSplineOffset + VectorTools.Vector3ToXZVector2(splinePosition));
				// Both Vector2s become Vector3s with z 0, so the cross product's z is the 2D
				// cross; its sign tells which side of the spline the target is on and sets the
				// turn direction.
				bool isYawFlipped = Vector3.Cross(perpendicularOffset, splineDirectionXZ).z < 0f;
				float perpendicularDistance = perpendicularOffset.magnitude;
				float targetRotationOffset = Tools.ToClampedPercent(perpendicularDistance, kf_PerpendicularDistanceForMaxRotationOffset) * kf_MaxRotation;
				if (isYawFlipped)
				{
					targetRotationOffset *= -1f;
				}
				float targetPositionOffsetLength = Tools.ToClampedPercent(perpendicularDistance, kPerpendicularDistanceForMaxPositionOffset) * kMaxPositionOffset;
				Vector3 targetPositionOffset = VectorTools.XZVector2ToVector3(perpendicularOffset).normalized * targetPositionOffsetLength;
				Quaternion inForwardRotationQuaternion = path.GetInForwardRotationQuaternion();
				Quaternion outForwardRotationQuaternion = path.GetOutForwardRotationQuaternion();
				// Blends the path's in and out headings by how far along its spline the MC is: 0
				// at the start, 1 at the end.
				rotation = Quaternion.Slerp(inForwardRotationQuaternion, outForwardRotationQuaternion, splineFollowerData.SplineDistance / splineFollowerData.GetSpline().GetMaxSplineDistance());
				if (Mathf.Abs(perpendicularDistance) > kCameraAdjustmentDeadZone)
				{
					mv3_PositionOffset = VectorTools.MoveToward(mv3_PositionOffset, targetPositionOffset, kf_PositionOffsetCorrectionSpeed * Time.deltaTime);
					mf_RotationOffset = Tools.MoveToTargetValue(mf_RotationOffset, targetRotationOffset, kf_RotationOffsetCorrectionSpeed * Time.deltaTime);
				}
				VectorTools.RotateToward(ref rotation, Vector3.up, mf_RotationOffset);
				// The camera sits on the spline point plus the offset, not at the target itself.
				SetPosition(splinePosition + mv3_PositionOffset);
				SetRotation(rotation);
			}
		}
	}
}
