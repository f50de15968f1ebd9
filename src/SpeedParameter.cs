/*
 * SpeedParameterInfo stores the three coefficients of a speed curve that is quadratic in distance,
 * and SpeedParameterComponent exposes one such set on a GameObject. The component passes copying
 * and blending on to its info object and evaluates the curve in ComputeSpeed.
 */
using UnityEngine;

/// <summary>
/// Class for holding the following speed parameters as variable.
/// 
/// packagename:SpeedInfo
/// Contents: SpeedParameter + SpeedParameterComponent 
/// </summary>

[System.Serializable]
public class SpeedParameterInfo
{
	#region fields
	public float SpeedQuadratic = 0;
	public float SpeedLinear = 0;
	public float SpeedConstant = 0;
	#endregion // fields
	
	#region constructors
	public SpeedParameterInfo() { }
	public SpeedParameterInfo(float speedQuadratic, float speedLinear, float speedConstant)
	{
		this.SpeedQuadratic = speedQuadratic;
		this.SpeedLinear = speedLinear;
		this.SpeedConstant = speedConstant;
	}
	#endregion // constructors
	
	#region other functions
	/// <summary>
	/// Copies the three values rather than the reference, so later changes to the source do not
	/// affect this object.
	/// </summary>
	public void CopyFrom(SpeedParameterInfo speedParameterInfo)
	{
		this.SpeedQuadratic     = speedParameterInfo.SpeedQuadratic;
		this.SpeedLinear        = speedParameterInfo.SpeedLinear;
		this.SpeedConstant      = speedParameterInfo.SpeedConstant;
	}
	
	/// <summary>
	/// Mathf.Lerp clamps ratio to 0..1: with a From linear of 2 and a To linear of 6, a ratio of
	/// 0.25 gives 3 and a ratio of 1.5 gives 6.
	/// </summary>
	public void LerpSpeed(SpeedParameterInfo speedParameterFrom, SpeedParameterInfo speedParameterTo, float ratio)
	{
		this.SpeedQuadratic = Mathf.Lerp(speedParameterFrom.SpeedQuadratic, speedParameterTo.SpeedQuadratic, ratio);
		this.SpeedLinear    = Mathf.Lerp(speedParameterFrom.SpeedLinear, speedParameterTo.SpeedLinear, ratio);
		this.SpeedConstant  = Mathf.Lerp(speedParameterFrom.SpeedConstant, speedParameterTo.SpeedConstant, ratio);
	}
	#endregion // other functions
    
}

/// <summary>
/// A class to hold Speed Parameter Info using Unity functionnalities
/// </summary>
[System.Serializable]
public class SpeedParameterComponent : MonoBehaviour
{
    #region fields
    /// <summary>
    /// The component's only storage; CopyFrom and LerpSpeed write into it and leave the other
    /// components' infos unchanged.
    /// </summary>
    [SerializeField]
	private SpeedParameterInfo	_infos = null;
	#endregion // fields
	
	#region getter / setter
	public SpeedParameterInfo Info
	{
		get 
		{
			return _infos;
		}
	}
	#endregion // getter / setter
	
	#region functions
	public void CopyFrom(SpeedParameterComponent speedParameter)
	{
		_infos.CopyFrom(speedParameter.Info);
	}
	
	public void LerpSpeed(SpeedParameterComponent speedParameterFrom, SpeedParameterComponent speedParameterTo, float ratio)
	{
		_infos.LerpSpeed(speedParameterFrom.Info, speedParameterTo.Info, ratio);
	}
	
	/// <summary>
	/// Evaluates quadratic·d² + linear·d + constant; for 0.5, 2 and 1 at distance 4 it returns 8 +
	/// 8 + 1 = 17.
	/// </summary>
	public float ComputeSpeed(float distance)
	{
		return _infos.SpeedQuadratic * distance * distance + _infos.SpeedLinear * distance + _infos.SpeedConstant;
	}
	#endregion // functions
}
