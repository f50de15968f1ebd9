/*
 * Moves this object along a spline every frame while moving is on and a path component is set.
 * Each frame the stored distance grows by speed times frame time, and the object is placed at that
 * spline point, mapped through the path component's transform.
 * TrackGenerator.GetMaxDistanceOnSpline decides whether the new distance still lies on the spline.
 * When it does not, EndOfPath either stops a one-way follower or restarts from zero, and a two-way
 * follower also flips direction. Start and Reset zero the distance and turn moving on.
 */
using UnityEngine;

public class SimpleSplineFollower : MonoBehaviour
{
    [SerializeField] private PathComponent component;
    [SerializeField] SplineFrom3DPoint mo_Spline;
    [SerializeField] FollowSplineType mi_FollowSplineType;
    [SerializeField] float mf_Speed = 15;
    [SerializeField] bool mb_IsKinematicObject;
    [SerializeField] bool mb_Ismoving;
    bool mb_IsReverseFollowSpline;
    float mf_SplineDistance;

    [SerializeField] bool mb_Debug;

    public SplineFrom3DPoint Spline { get { return mo_Spline; } set { mo_Spline = value; } }
    public FollowSplineType FollowSplineType { get { return mi_FollowSplineType; } set { mi_FollowSplineType = value; } }
    public bool IsKinematicObject { get { return mb_IsKinematicObject; } set { mb_IsKinematicObject = value; } }
    public bool Ismoving { get { return mb_Ismoving; } set { mb_Ismoving = value; } }

    public void Start()
    {
        Reset();
    }

    public void Reset()
    {
        mf_SplineDistance = 0;
        mb_Ismoving = true;
    }

    void Update()
    {
        if (!mb_Ismoving || component == null) return;

        var distance = mf_SplineDistance;
        var delta = mf_Speed * Time.deltaTime;
        var isWithinSpline = false;

        // A step as long as the whole spline skips the advance, so the distance stays as it was
        // this frame.
        if (delta < mo_Spline.GetMaxSplineDistance())
        {
            do
            {
                isWithinSpline = TrackGenerator.GetMaxDistanceOnSpline(mo_Spline, ref delta, ref distance);

                if(isWithinSpline)
                {
                    mf_SplineDistance = distance;
                    break;
                }

                // A restart retries the step from distance zero. A one-way end leaves the stored
                // distance unchanged, so the object stays at its last point.
                if (EndOfPath()) distance = 0;
                else break;
            } while(true);
        }

        if (mb_Debug) Debug.Log(mf_SplineDistance + " pos : " + mo_Spline.GetSplinePosition(mf_SplineDistance, mb_IsReverseFollowSpline));
        transform.position = component.transform.TransformPoint(mo_Spline.GetSplinePosition(mf_SplineDistance, mb_IsReverseFollowSpline));
    }

    private bool EndOfPath()
    {
        if(mi_FollowSplineType == FollowSplineType.eOneWay)
        {
            mb_Ismoving = false;
            // Returning false makes Update leave its retry loop.
            return false;
        }

        Reset();

        if (mi_FollowSplineType == FollowSplineType.eTwoWay) mb_IsReverseFollowSpline = !mb_IsReverseFollowSpline;

        return true;
    }
}
