/*
 * Outcome kinds for an intersection test, from no contact to containment.
 */
using UnityEngine;

public enum Intersection
{
	None,
	Tangent,
	Intersection,
	Containment,
}
