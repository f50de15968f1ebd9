/*
 * A follow camera moves each late frame toward its target object's position plus the camera
 * offset, with a dead zone on each axis. On an axis the camera stays put while the gap is within
 * mv3_StartFollowDistance. Beyond that, the excess sets a speed from a quadratic, and the step is
 * capped so the camera stops at the dead zone's edge instead of passing it. The result is then
 * clamped to any enabled boundary limits before being set.
 */
using UnityEngine;

public class Camera_Follow : Sellaria_Camera
{
	//---------------------------
    public Sellaria_GameObject mo_TargetObject;

    private Vector3 mv3_TargetPosition;

    public float mf_FollowSpeed_Constant;

    public Transform mo_FollowDirection;

    /// <summary>
    /// These are per-axis dead zone widths: the camera does not move on an axis until the gap on it
    /// exceeds this value.
    /// </summary>
    public Vector3 mv3_StartFollowDistance = new Vector3(1.5f,2.0f,1.0f);

    /// <summary>
    /// Speed on each axis is Quadratic*d*d + Linear*d + Constant units per second, where d is the
    /// gap beyond the dead zone.
    /// </summary>
    public float mf_FollowSpeed_Quadratic = 0.5f;

    public float mf_FollowSpeed_Linear = 0.75f; 
    //---------------------------
    public Sellaria_GameObject GetTargetObject()
    {
        return this.mo_TargetObject;
    }

    public void SetTargetObject(Sellaria_GameObject ao_TargetObject)
    {
        this.mo_TargetObject = ao_TargetObject;
    }
    //---------------------------
    private Vector3 GetTargetPosition()
    {
        return this.mv3_TargetPosition;
    }

    private void SetTargetPosition(Vector3 av3_TargetPosition)
    {
        this.mv3_TargetPosition = av3_TargetPosition;
    }
    //---------------------------
	protected void LateUpdate() {
        
		if(GetTargetObject() != null)
		{
			Vector3 v3_TargetObjectPosition = GetTargetObject().GetPosition() + this.GetOffset();

			// This is the vector from the camera to where it should be; its sign on each axis
			// picks the direction of the step.
			Vector3 v3_Distance = new Vector3(v3_TargetObjectPosition.x - this.GetPosition().x, v3_TargetObjectPosition.y - this.GetPosition().y, v3_TargetObjectPosition.z - this.GetPosition().z);

            Vector3 v3_Movement = Vector3.zero;

            float lf_DistanceX = Mathf.Max(0, Mathf.Abs(v3_Distance.x) - this.mv3_StartFollowDistance.x);
            if (lf_DistanceX > 0)
            {
                // Example with the defaults and Constant 0: a gap of 3.5 on x gives d = 2 and
                // speed 0.5*4 + 0.75*2 = 3.5 per second, so the step is about 0.058 at 60 fps. The
                // Min keeps any step no larger than d.
                v3_Movement.x += Mathf.Min(lf_DistanceX,(this.mf_FollowSpeed_Quadratic * lf_DistanceX * lf_DistanceX + this.mf_FollowSpeed_Linear * lf_DistanceX + this.mf_FollowSpeed_Constant) * Time.deltaTime) * (v3_Distance.x > 0 ? 1 : -1);
            }

            float lf_DistanceY = Mathf.Max(0, Mathf.Abs(v3_Distance.y) - this.mv3_StartFollowDistance.y);
            if (lf_DistanceY > 0)
            {
                v3_Movement.y += Mathf.Min(lf_DistanceY,(this.mf_FollowSpeed_Quadratic * lf_DistanceY * lf_DistanceY + this.mf_FollowSpeed_Linear * lf_DistanceY + this.mf_FollowSpeed_Constant) * Time.deltaTime) * (v3_Distance.y > 0 ? 1 : -1);
            }

            float lf_DistanceZ = Mathf.Max(0, Mathf.Abs(v3_Distance.z) - this.mv3_StartFollowDistance.z);
            if (lf_DistanceZ > 0)
            {
                v3_Movement.z += Mathf.Min(lf_DistanceZ, (this.mf_FollowSpeed_Quadratic * lf_DistanceZ * lf_DistanceZ + this.mf_FollowSpeed_Linear * lf_DistanceZ + this.mf_FollowSpeed_Constant) * Time.deltaTime) * (v3_Distance.z > 0 ? 1 : -1);
            }

            Vector3 target = (this.GetPosition() + v3_Movement);

			// Each limit applies only when its flag is set. Minimum is applied before maximum, so
			// if both are set and the minimum exceeds the maximum, the maximum wins.
			if(GetCameraBoundaries().mb_YMinimum)
			{
				target.y = Mathf.Max(GetCameraBoundaries().mf_YMinimum,target.y);
			}
			if(GetCameraBoundaries().mb_YMaximum)
			{
				target.y = Mathf.Min(GetCameraBoundaries().mf_YMaximum,target.y);
			}
			
			if(GetCameraBoundaries().mb_XMinimum)
			{
				target.x = Mathf.Max(GetCameraBoundaries().mf_XMinimum,target.x);
			}
			if(GetCameraBoundaries().mb_XMaximum)
			{
				target.x = Mathf.Min(GetCameraBoundaries().mf_XMaximum,target.x);
			}
			
			if(GetCameraBoundaries().mb_ZMinimum)
			{
				target.z = Mathf.Max(GetCameraBoundaries().mf_ZMinimum,target.z);
			}
			if(GetCameraBoundaries().mb_ZMaximum)
			{
				target.z = Mathf.Min(GetCameraBoundaries().mf_ZMaximum,target.z);
			}

            SetPosition(target);
		}
    }
}
