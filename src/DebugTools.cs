/*
 * Static debug helpers: an assert that logs an error and pauses the editor, conditional and plain
 * warnings, markers and arrows drawn either with Gizmos or with Debug.DrawLine, and a formatter
 * for an object's hierarchy path. Gizmo markers choose their axis and diagonal segments from a
 * Direction3D bit mask. Each axis or diagonal pair goes through GetDrawInfoFromDirectionMask,
 * which fills one shared DrawInfo with the segment's endpoints. The Gizmo methods set Gizmos.color
 * and use Camera.current, so they are meant for gizmo drawing callbacks. The Debug variants draw
 * lines that show in the Scene view for one frame.
 */
using UnityEngine;

public class DebugTools {

	//********************************************************
	public static void Assert(bool condition, string message)
	{
		if (!condition)
		{
			Debug.LogError(message);
			// Debug.Break pauses the editor right after the error is logged, so the failing frame
			// can be inspected.
			Debug.Break();
		}
	}
	
	public static void Warning(bool condition, string message)
	{
		if (!condition)
		{
			 // This overload only logs when the condition is false, mirroring Assert but without
			 // pausing.
			 Warning(message);
		}
	}

    public static void Warning(string message)
    {
        Debug.LogWarning(message);
    }

    //****************************************************
    public static void DrawMarkerAtPosition(Vector3 av3_Position, Color ao_Color, int directionToDraw = (int)Direction3D.eAll)
    {
        // The defaults are a size of 0.5 and secondary diagonal lines turned on.
        DrawMarkerAtPosition(av3_Position, ao_Color, 0.5f, true, directionToDraw);
    }

	/// <summary>
	/// Returns true if at least one drawing is needed.
	/// </summary>
    private static bool GetDrawInfoFromDirectionMask(int mask, Vector3 position, Direction3D startDirectionMask, Direction3D endDirectionMask, Vector3 offsetVector, ref DrawInfo drawInfo)
    {
		// The combined start|end test runs before either single direction, and the first test that
		// passes decides the segment. With the position at the origin and an offset of (0.5,0,0):
		// the full case gives (-0.5,0,0) to (0.5,0,0), start only gives (-0.5,0,0) to the origin,
		// and end only gives the origin to (0.5,0,0).
		int startMask	= (int)startDirectionMask;
		int endMask		= (int)endDirectionMask;

		// Draws the line the whole way
        if (EnumTools.TestMask(mask, startMask | endMask))
        {
            drawInfo.StartPosition  = position - offsetVector;
            drawInfo.EndPosition    = position + offsetVector;
			return true;
        }
		// Only the first half
        else if (EnumTools.TestMask(mask, startMask))
		{
            drawInfo.StartPosition  = position - offsetVector;
            drawInfo.EndPosition    = position;
			return true;
        }
		// Only the second half
        else if (EnumTools.TestMask(mask, endMask))
		{
            drawInfo.StartPosition  = position;
            drawInfo.EndPosition    = position + offsetVector;
			return true;
		}
		// When no direction matches, drawInfo keeps its previous endpoints, so callers read it
		// only after a true return.
		return false;
    }

    //****************************************************
    public static void DrawMarkerAtPosition(Vector3 av3_Position, Color ao_Color, float af_Size, bool ab_DrawSecondaryLines, int directionToDraw = (int)Direction3D.eAll)
    {
		// Returns early if no direction needs to be drawn, why bother.
		if (directionToDraw == 0x0000)
		{
			return;
		}

        Gizmos.color = ao_Color;

        // One DrawInfo is reused for up to seven segments (three axes and four diagonals); each
        // true return overwrites both endpoints.
        DrawInfo drawInfo = new DrawInfo();

        // Straight Lines
        if(GetDrawInfoFromDirectionMask(directionToDraw, av3_Position, Direction3D.eLeft, Direction3D.eRight, Vector3.right * af_Size, ref drawInfo))
        {
            Gizmos.DrawLine(drawInfo.StartPosition, drawInfo.EndPosition);
        }

        if(GetDrawInfoFromDirectionMask(directionToDraw, av3_Position, Direction3D.eBottom, Direction3D.eTop, Vector3.up * af_Size, ref drawInfo))
        {
            Gizmos.DrawLine(drawInfo.StartPosition, drawInfo.EndPosition);
        }

        if(GetDrawInfoFromDirectionMask(directionToDraw, av3_Position, Direction3D.eBackward, Direction3D.eForward, Vector3.forward * af_Size, ref drawInfo))
        {
            Gizmos.DrawLine(drawInfo.StartPosition, drawInfo.EndPosition);
        }

        // Secondary Lines
        if(ab_DrawSecondaryLines)
        {
            // Diagonals
            if(GetDrawInfoFromDirectionMask(directionToDraw, av3_Position, Direction3D.eBackwardBottom, Direction3D.eForwardTop, (Vector3.forward + Vector3.up) * af_Size, ref drawInfo))
            {
                Gizmos.DrawLine(drawInfo.StartPosition, drawInfo.EndPosition);
            }

            // Each diagonal offset adds or subtracts two unit axes before scaling, so its
            // half-length is size·√2, about 0.71 for a size of 0.5. Backward-top pairs with
            // forward-bottom because this offset is forward minus up.
            if(GetDrawInfoFromDirectionMask(directionToDraw, av3_Position, Direction3D.eBackwardTop, Direction3D.eForwardBottom, (Vector3.forward - Vector3.up) * af_Size, ref drawInfo))
            {
                Gizmos.DrawLine(drawInfo.StartPosition, drawInfo.EndPosition);
            }

            if(GetDrawInfoFromDirectionMask(directionToDraw, av3_Position, Direction3D.eBottomLeft, Direction3D.eTopRight, (Vector3.right + Vector3.up) * af_Size, ref drawInfo))
            {
                Gizmos.DrawLine(drawInfo.StartPosition, drawInfo.EndPosition);
            }

            if(GetDrawInfoFromDirectionMask(directionToDraw, av3_Position, Direction3D.eTopLeft, Direction3D.eBottomRight, (Vector3.right - Vector3.up) * af_Size, ref drawInfo))
            {
                Gizmos.DrawLine(drawInfo.StartPosition, drawInfo.EndPosition);
            }
        }
    }

    /// <summary>
    /// Holds the two endpoints of one segment. GetDrawInfoFromDirectionMask writes it, and the
    /// caller reads it straight after a true return.
    /// </summary>
    private class DrawInfo
    {
        private Vector3 _startPosition;
        private Vector3 _endPosition;

        internal Vector3 StartPosition
        {
            get { return _startPosition; }
            set { _startPosition = value; }
        }

        internal Vector3 EndPosition
        {
            get { return _endPosition; }
            set { _endPosition = value; }
        }
    }

    //****************************************************
    public static void DrawDebugMarkerAtPosition(Vector3 av3_Position, Color ao_Color)
    {
        // Uses the same defaults as the Gizmo marker: a size of 0.5 with secondary lines.
        DrawDebugMarkerAtPosition(av3_Position, ao_Color, 0.5f, true);
    }

    //****************************************************
    public static void DrawDebugMarkerAtPosition(Vector3 av3_Position, Color ao_Color, float af_Size, bool ab_DrawSecondaryLines)
    {
        // This variant takes no direction mask: all three axes are always drawn through the
        // position, each running from -size to +size.
        UnityEngine.Debug.DrawLine(av3_Position - Vector3.right      * af_Size, av3_Position + Vector3.right      * af_Size, ao_Color);
        UnityEngine.Debug.DrawLine(av3_Position - Vector3.up         * af_Size, av3_Position + Vector3.up         * af_Size, ao_Color);
        UnityEngine.Debug.DrawLine(av3_Position - Vector3.forward    * af_Size, av3_Position + Vector3.forward    * af_Size, ao_Color);

        if(ab_DrawSecondaryLines)
        {
            UnityEngine.Debug.DrawLine(av3_Position - Vector3.forward*af_Size - Vector3.up*af_Size      , av3_Position + Vector3.forward*af_Size + Vector3.up*af_Size      , ao_Color);
            UnityEngine.Debug.DrawLine(av3_Position - Vector3.forward*af_Size + Vector3.up*af_Size      , av3_Position + Vector3.forward*af_Size - Vector3.up*af_Size      , ao_Color);
            UnityEngine.Debug.DrawLine(av3_Position - Vector3.right*af_Size   - Vector3.up* af_Size     , av3_Position + Vector3.right*af_Size   + Vector3.up* af_Size     , ao_Color);
            UnityEngine.Debug.DrawLine(av3_Position - Vector3.right*af_Size   + Vector3.up* af_Size     , av3_Position + Vector3.right*af_Size   - Vector3.up* af_Size     , ao_Color);
        }
    }

    public static void DrawArrow(Vector3 av3_From, Vector3 av3_To, Color ao_Color)
    {
        Gizmos.color = ao_Color;

        // The head vector points along the arrow, with its length taken from
        // Tools.ToClampedPercent of half the distance. The shaft stops at the head's base, av3_To
        // minus this vector.
        Vector3 lo_ArrowDirection   = ((av3_To-av3_From).normalized) * Tools.ToClampedPercent(((av3_To-av3_From).magnitude*0.5f),1.0f);
        // The two head corners come from turning the head vector with TurnBy by 15 and -15 around
        // the current camera's forward axis, then subtracting the result from the tip.
        Vector3 lv3_RightMostToPos  = av3_To - VectorTools.TurnBy(lo_ArrowDirection,Camera.current.transform.forward,15);  
        Vector3 lv3_LeftMostToPos   = av3_To - VectorTools.TurnBy(lo_ArrowDirection,Camera.current.transform.forward,-15);

        Gizmos.DrawLine(av3_From, av3_To - lo_ArrowDirection);
        Gizmos.DrawLine(av3_To, lv3_RightMostToPos);
        Gizmos.DrawLine(av3_To, lv3_LeftMostToPos);
        // The line joining the two corners closes the head into a triangle.
        Gizmos.DrawLine(lv3_RightMostToPos, lv3_LeftMostToPos);
    }

    public static void DrawDebugArrow(Vector3 av3_From, Vector3 av3_To, Color ao_Color)
    {
        // Unlike the Gizmo arrow, the shaft runs all the way to the tip and the head stays open.
        // Its corners are turned by 25 and -25 around world forward, not the camera axis.
        Debug.DrawLine(av3_From, av3_To, ao_Color);

        Vector3 lo_ArrowDirection   = ((av3_To-av3_From).normalized);
        Vector3 lv3_RightMostToPos  = av3_To - VectorTools.TurnBy(lo_ArrowDirection,Vector3.forward,25);  
        Vector3 lv3_LeftMostToPos   = av3_To - VectorTools.TurnBy(lo_ArrowDirection,Vector3.forward,-25);

        Debug.DrawLine(av3_To, lv3_RightMostToPos, ao_Color);
        Debug.DrawLine(av3_To, lv3_LeftMostToPos, ao_Color);
    }

	/// <summary>
	/// Walks up through the parents, prepending each name with a slash, then wraps the result in
	/// double quotes. For example, child B under root A gives "A/B" with its quotes.
	/// </summary>
	public static string GetHierarchy (GameObject obj)
	{
		string reply = obj.name;
		while (obj.transform.parent != null)
		{
			obj = obj.transform.parent.gameObject;
			reply = obj.name + "/" + reply;
		}
		return "\"" + reply + "\"";
	}
}
