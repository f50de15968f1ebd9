using UnityEngine;

public class Ellipse
{
	private Vector3 mv3_FocalPoint1 = new Vector3();					//focal point1 in worldspace
	private Vector3 mv3_FocalPoint2 = new Vector3();					//focal point2 in worldspace
	private Vector3 mv3_Center = new Vector3();							//center in worldspace
	private float mf_SemiMajorAxis = 0.0f;								//Radius in the "longer" direction
	private float mf_SemiMinorAxis = 0.0f;								//Radius in the "shorter" direction
	private float mf_Eccentricity = 0.0f;							
	private Vector3 mv3_LocalXAxis = new Vector3();						//This is the direction of the semi-major axis in worldspace
	private Vector3 mv3_LocalYAxis = new Vector3();						//This is the direction of the semi-minor axis in worldspace

	public Ellipse(Vector3 av3_center, Vector3 av3_XAxis, Vector3 av3_YAxis, float af_FocalToCenterDistance, float af_SemiMajorAxis)
	{
		SetEllipseValues(av3_center, av3_XAxis, av3_YAxis, af_FocalToCenterDistance, af_SemiMajorAxis);
	}
	
	public float GetSemiMajorAxis()
	{
		return mf_SemiMajorAxis;
	}
	
	public float GetSemiMinorAxis()
	{
		return mf_SemiMinorAxis;
	}
	
	public float GetEccentricity()
	{
		return mf_Eccentricity;
	}
	
	public Vector3 GetFocalPointOne()
	{
		return mv3_FocalPoint1;
	}
	
	public Vector3 GetFocalPointTwo()
	{
		return mv3_FocalPoint2;
	}
	
	//This is the main function to deal with all the defining data for the ellipse.
	public void SetEllipseValues(Vector3 av3_center, Vector3 av3_XAxis, Vector3 av3_YAxis, float af_FocalToCenterDistance, float af_SemiMajorAxis)
	{
		DebugTools.Assert((af_FocalToCenterDistance >= 0.0f), "FocalToCenterDistance must be >= 0.");
		DebugTools.Assert((af_SemiMajorAxis >= 0.0f), "Semi-major axis must be >= 0.");
		DebugTools.Assert((af_SemiMajorAxis > af_FocalToCenterDistance), "Semi-major axis must be longer than center to focal distance.");
		DebugTools.Assert(av3_XAxis.magnitude > 0.0f, "X axis is null vector!");
		DebugTools.Assert(av3_YAxis.magnitude > 0.0f, "Y axis is null vector!");
		mv3_LocalXAxis = av3_XAxis;
		mv3_LocalYAxis = av3_YAxis;
		mv3_Center = av3_center;
		
		/* Find the focal points of the flate (not rotated) ellipse*/
		Vector3 v3_Direction = mv3_LocalXAxis.normalized;
		mv3_FocalPoint1 = mv3_Center - v3_Direction * af_FocalToCenterDistance;
		mv3_FocalPoint2 = mv3_Center + v3_Direction * af_FocalToCenterDistance;
		
		mf_SemiMajorAxis = af_SemiMajorAxis;
		
		/* Find the eccentricity, which is a unit-independent measure of the focal distance */
		mf_Eccentricity = Vector2.Distance(TransformToLocalSpace(mv3_FocalPoint1), 
				                           TransformToLocalSpace(mv3_FocalPoint2)) / (2 * mf_SemiMajorAxis);
		
		/* Now we have the eccentricity, and the length of the semi-major axis. 
		 * Using these two defining attributes of our ellipse, it is easy to find the semi-minor axis distance*/
		mf_SemiMinorAxis = mf_SemiMajorAxis * Mathf.Sqrt(1.0f - Mathf.Pow(mf_Eccentricity, 2.0f));
	}
	
	//This function checks whether a local space point lies inside the ellipse
	public bool IsPointInside(Vector2 av2_LocalPoint)
	{
		return ((Mathf.Pow(av2_LocalPoint.x / mf_SemiMajorAxis, 2.0f) 
				  + Mathf.Pow(av2_LocalPoint.y / mf_SemiMinorAxis, 2.0f)) <= 1.0f);
	}

	//This function takes a world space point and transforms it into local space
	public Vector2 TransformToLocalSpace(Vector3 av3_WorldPoint)
	{
		/* Get the vector from the center location to our point, and then project it along the X and Y axis */
		Vector3 v3_PointVector = av3_WorldPoint - mv3_Center; 
		Vector3 v3_LocalXAxisVector = Vector3.Project(v3_PointVector, mv3_LocalXAxis);
		Vector3 v3_LocalYAxisVector = Vector3.Project(v3_PointVector, mv3_LocalYAxis);
		
		/* Calculate the local x/y coordinates of our point as a Vector2 */
		Vector2 TransformedWorldPoint = new Vector2(); 
		TransformedWorldPoint.x = v3_LocalXAxisVector.magnitude / mv3_LocalXAxis.magnitude;
#if DEBUG
		DebugTools.Assert(!float.IsNaN(TransformedWorldPoint.x), "Ellipse transform X coordinate is NaN! Did you set the local X axis length to zero?");
#endif
		if (Vector3.Dot(v3_LocalXAxisVector, mv3_LocalXAxis) < 0.0f)
			TransformedWorldPoint.x = -TransformedWorldPoint.x;

		TransformedWorldPoint.y = v3_LocalYAxisVector.magnitude / mv3_LocalYAxis.magnitude;
#if DEBUG
		DebugTools.Assert(!float.IsNaN(TransformedWorldPoint.y), "Ellipse transform Y coordinate is NaN! Did you set the local Y axis length to zero?");
#endif
		if (Vector3.Dot(v3_LocalYAxisVector, mv3_LocalYAxis) < 0.0f)
			TransformedWorldPoint.y = -TransformedWorldPoint.y;
		
		return TransformedWorldPoint;
	}
	
	//This function takes a local space point and transforms it into world space
	public Vector3 TransformToWorldSpace(Vector2 av2_LocalPoint)
	{
		return mv3_Center + av2_LocalPoint.x * mv3_LocalXAxis + av2_LocalPoint.y * mv3_LocalYAxis;
	}
	
	//This function returns a point on edge of the ellipse corresponding to the input angle relative to the center of the ellipse
	//Angle is in Degrees, and is aligned relative to x-axis of the ellipse. Result is in local space 
	public Vector2 GetPointAtAngleFromCenter(float af_Angle)
	{
		float f_RadiusAtAngle = mf_SemiMajorAxis * mf_SemiMinorAxis
							    / Mathf.Sqrt(Mathf.Pow(mf_SemiMinorAxis 
											               * Mathf.Cos(Mathf.Deg2Rad * af_Angle), 2.0f)
									       + Mathf.Pow(mf_SemiMajorAxis 
											               * Mathf.Sin(Mathf.Deg2Rad * af_Angle), 2.0f));
		Vector2 OutputPoint = VectorTools.Rotate(Vector2.right, af_Angle);
		
		return OutputPoint * f_RadiusAtAngle;
	}
	
	//This function returns a point on edge of the ellipse corresponding to the input angle relative to the 1st focal point of the ellipse
	//Angle is in Degrees, and is aligned relative to x-axis of the ellipse. Result is in local space 
	public Vector2 GetPointAtAngleFromFocalOne(float af_Angle)
	{
		return GetPointatAngleFromFocalPoint(TransformToLocalSpace(mv3_FocalPoint1), af_Angle);
	}
	
	//This function returns a point on edge of the ellipse corresponding to the input angle relative to the 2nd focal point of the ellipse
	//Angle is in Degrees, and is aligned relative to x-axis of the ellipse. Result is in local space 
	public Vector2 GetPointAtAngleFromFocalTwo(float af_Angle)
	{
		return GetPointatAngleFromFocalPoint(TransformToLocalSpace(mv3_FocalPoint2), af_Angle);
	}
	
	//Function to get a point on the edge of the ellipse based on a focal point and an angle
	private Vector2 GetPointatAngleFromFocalPoint(Vector2 av2_FocalPoint, float af_Angle)
	{
		Vector2 OutputPoint = VectorTools.Rotate(Vector2.right, af_Angle);
		
		float f_RadiusDistanceFromFocus;
		
		/* Determine if the focus is in a positive local X axis direction or a negative local X axis direction*/
		bool b_BehindCenter = Vector2.Dot(av2_FocalPoint, Vector2.right) > 0.0f;
		
		/* Calculate the distance from the focus to the edge of the ellipse*/
		float f_EccentricityCos = mf_Eccentricity * Mathf.Cos(Mathf.Deg2Rad * af_Angle);
		if (!b_BehindCenter)
			f_EccentricityCos = -f_EccentricityCos;
    	f_RadiusDistanceFromFocus = mf_SemiMajorAxis * (1.0f - Mathf.Pow(mf_Eccentricity, 2.0f)) / (1.0f + f_EccentricityCos);
		
		return av2_FocalPoint + OutputPoint * f_RadiusDistanceFromFocus;
	}
	
	//This function gets the angle of the specified point relative to positive local X axis of the ellipse
	public float GetAngleFromCenter(Vector2 av2_LocalPoint)
	{
		return GetAngleFromPoint(av2_LocalPoint, Vector2.zero);
	}

	//This function gets the angle of the specified point relative to positive local X axis of the ellipse
	public float GetAngleFromFocalOne(Vector2 av2_LocalPoint)
	{
		return GetAngleFromPoint(av2_LocalPoint, TransformToLocalSpace(mv3_FocalPoint1));
	}
	
	//This function gets the angle of the specified point relative to positive local X axis of the ellipse
	public float GetAngleFromFocalTwo(Vector2 av2_LocalPoint)
	{
		return GetAngleFromPoint(av2_LocalPoint, TransformToLocalSpace(mv3_FocalPoint2));
	}
	
	//This function gets the angle of the specified point relative to positive local X axis of the ellipse
	//from a specified center point. Center point is in local space coordinates but not necessarily origin
	
	private float GetAngleFromPoint(Vector2 av2_LocalPoint, Vector2 av2_ReferencePoint)
	{
		float f_PositiveAngle = Vector2.Angle(av2_LocalPoint - av2_ReferencePoint, Vector2.right);
		
		float f_SignedAngle;
		if (av2_LocalPoint.y < 0.0f)
			f_SignedAngle =  -f_PositiveAngle;
		else
			f_SignedAngle = f_PositiveAngle;
		
		return f_SignedAngle;
	}
	
	//This function takes a point that's in the first quadrant of the ellipse, and projects it onto the edge of the ellipse
	public Vector2 SnapPointToEllipse(Vector2 av2_LocalPoint)
	{
		/* Use the normal slope equation to solve for the Y coordinate of our new point on the ellipse surface*/
		float f_Slope = av2_LocalPoint.x / av2_LocalPoint.y;
		
		Vector2 v2_SnapPoint = new Vector2();
		v2_SnapPoint.y = Mathf.Sqrt(1.0f / (Mathf.Pow(f_Slope / mf_SemiMajorAxis, 2) + Mathf.Pow(mf_SemiMinorAxis, -2.0f)));
		v2_SnapPoint.x = av2_LocalPoint.x * v2_SnapPoint.y / av2_LocalPoint.y;
		return v2_SnapPoint;
	}
	
	//This function is to simply debug draw the ellipse. 
	//s_resolution is the number of line segments that are drawn - higher means more accurate. try 16.
	//ao_Color is the color of the ellipse (no surprises there)
	public void DebugDraw(uint s_Resolution,Color ao_Color)
	{
		for (uint i = 0, n = s_Resolution; i <  s_Resolution; i++)
	    {
			Vector3 point1 = TransformToWorldSpace(GetPointAtAngleFromCenter(((float)i / (float)n) * 360.0f));
			Vector3 point2 = TransformToWorldSpace(GetPointAtAngleFromCenter(((float)(i + 1) / (float)n) * 360.0f));
			
			Debug.DrawLine(point1, point2, ao_Color);
	    }
		DebugTools.DrawMarkerAtPosition(GetFocalPointOne(), ao_Color, (int)Direction3D.eAll);
		DebugTools.DrawMarkerAtPosition(GetFocalPointTwo(), ao_Color, (int)Direction3D.eAll);
	}
}
