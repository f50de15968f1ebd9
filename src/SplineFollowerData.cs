using UnityEngine;
using P31RestKit.MiniJSON;

/// <summary>
/// A follower's place on a path block's spline. An optional forced spline type overrides the
/// assigned one.
/// </summary>
public class SplineFollowerData
{
	bool _canResetForceSplineType;
	SplineType _forceSplineType = SplineType.eInvalid;

	SplineType _splineType;
	float _splineDistance;
	PathComponent _pathComponent = null;

    //Debug zone
    public Vector3 refDebugPosition = Vector3.zero;
    //---

	public SplineFollowerData()
	{
	}

	/// <summary>
	/// Clears only the distance and path. The spline type and any forced type are kept.
	/// </summary>
	public void Reinit()
	{
		_splineDistance = 0;
		_pathComponent = null;
	}

	#region Variable Accessors
	public SplineType SplineType
	{
		// A forced type wins over the assigned type. eInvalid means no force is active.
		get	{ return (_forceSplineType != SplineType.eInvalid) ? _forceSplineType : _splineType; }
		set { _splineType = value; }
	}

	public float SplineDistance
	{
		get	{ return _splineDistance; }
		set { _splineDistance = value; }
	}
	#endregion

	public void Init(SplineType splineType, PathComponent block, float distance = 0.0f)
	{
		_splineType = splineType;
		_pathComponent = block;

		// Placement at the requested distance is handed to TrackGenerator, which receives this
		// object.
		TrackGenerator.Instance.UpdateFollowPosition(this, distance);
	}

	public Vector3 GetSpawnPosition()
	{
		// Needs a path to be set. Reinit leaves the path null.
		return GetSpline().CurvePoint[0];
	}

	public PathComponent GetPath()
	{
		return _pathComponent;
	}

	public void SetPath(PathComponent path)
	{
		_pathComponent = path;
	}

	public bool IsPath(PathComponent path)
	{
		return _pathComponent == path;
	}

	public SplineFrom3DPoint GetSplineFromPath(PathComponent path)
	{
		return path.GetSpline(this.SplineType);
	}

	public SplineFrom3DPoint GetSpline()
	{
		return GetSplineFromPath(_pathComponent);
	}

	public Vector3 GetCurrentPosition()
	{
		SplineFrom3DPoint spline = GetSpline();
		return spline.transform.position + spline.transform.rotation * spline.GetSplinePosition(SplineDistance);
	}

	public Vector3 GetNextPosition(float nextDistance)
	{
		Vector3 position;
		// When TrackGenerator reports no update, the current spline's end point is used in world
		// space.
		if (TrackGenerator.Instance.UpdateFollowPosition(this, nextDistance))
		{
			SplineFrom3DPoint spline = GetSpline();
			position = spline.transform.position + spline.transform.rotation * spline.GetSplinePosition(SplineDistance);
		}
		else
		{
			SplineFrom3DPoint spline = GetSpline();
			position = spline.transform.position + (spline.transform.rotation * spline.EndPoint);
		}
		return position;
	}

	public void SetNearestPosition(Vector3 currentPosition, float forwardDist = 0.1f)
	{
        //Debug zone
        refDebugPosition = currentPosition;
        //---

		PathComponent pathComponentFound;
		Vector3 position;
		float nearestDistance = TrackGenerator.Instance.GetDistanceOfNearestPosition(this, currentPosition, out position, out pathComponentFound);
		// A result of -1 means no block was found. The previous path and distance are kept.
		if (nearestDistance == -1.0f)
		{
			Debug.Log("SetNearestPosition - probleme TrackGenerator.Instance.GetDistanceOfNearestPosition returned invalid result - no block spawned in game currently ?");
			return;
		}

		// In case of a force spline, we check for a normal block if no force spline block is available continuously duplicating the last update block at launch
		if (_forceSplineType != SplineType.eInvalid)
		{
			// The force is cleared for a second query against the normal spline. It stays cleared
			// only when that query finds a block, and the found block then comes from that query.
			SplineType forceSplineType = _forceSplineType;
			_forceSplineType = SplineType.eInvalid;

			Vector3 tempPosition;
			PathComponent tempPathComponentFound;
			float tempNearestDistanceNormal = TrackGenerator.Instance.GetDistanceOfNearestPosition(this, currentPosition, out tempPosition, out tempPathComponentFound);
			if (tempNearestDistanceNormal == -1.0f)
			{
				_forceSplineType = forceSplineType;
			}
			else
			{
				nearestDistance = tempNearestDistanceNormal;
				pathComponentFound = tempPathComponentFound;
				position = tempPosition;
			}
		}

		SplineDistance = nearestDistance;
		SetPath(pathComponentFound);

		// DANGER : there is a small risk of jumping two blocks, probably only caused be wrong datas, but lets keep an eye on that
		//if we have a forward dist we update the path 
		if (forwardDist != 0.0f)
		{
			// The position is discarded. The call is made for its effect of moving the path
			// forward through TrackGenerator.
			GetNextPosition(forwardDist);
		}
	}

	public void ChangeSplineEvent()
	{
		// On ChangeEvent we remove forceSpline to take the current spline
		if (_canResetForceSplineType)
		{
			_forceSplineType = SplineType.eInvalid;
		}
	}

	public void EnableForceSplineSystem(SplineType splineType)
	{
		_canResetForceSplineType = false;
		_forceSplineType = splineType;
	}

	public void DisableForceSplineSystem()
	{
		_canResetForceSplineType = true;
	}

	#region Mime Functions
	public void MimeDatas(SplineFollowerData data)
	{
		// Copies progress as a fraction. Distance 5 on a source spline of length 10 gives 0.5,
		// which is 15 on this follower's spline of length 30. The length is read from the copied
		// path, using this follower's spline type.
		float ratio = data.SplineDistance / data.GetSpline().GetMaxSplineDistance();
		_pathComponent = data.GetPath();
		_splineDistance = ratio * GetSpline().GetMaxSplineDistance();
	}
	#endregion
}
