/*
 * Holds an inspector-assigned array of Sellaria_GameObject children; GetChildList returns that
 * array reference itself, so callers share and can change the same elements.
 */
using UnityEngine;

public class ChildList : Sellaria_GameObject
{
	// ===================================================================================
	// MEMBER VARIABLES
	// ===================================================================================
	public Sellaria_GameObject[]	mto_children;
	
	// ===================================================================================
	// PUBLIC FUNCTIONS
	// ===================================================================================
	public Sellaria_GameObject[] GetChildList() { return mto_children; }
}
