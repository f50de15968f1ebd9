/*
 * Small shared tolerances, plus a screen centre computed once with integer halves.
 */
using UnityEngine;


public class GamelibConstants
{
	public const float kf_AlmostZero = 0.0001f;
	public const float kf_LittleMoreThanZero = 0.001f;
	
	public static Vector2 kCenterScreenPosition = new Vector2(Screen.width/2, Screen.height/2);
}
