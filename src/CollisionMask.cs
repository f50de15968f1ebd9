/*
 * Caches the layer collision mask for one collider's layer. Setting Collider, including through
 * the constructor, calls Refresh at once, so Mask is valid after construction. If the collider's
 * layer changes later, Refresh must be called again. The collider must be non-null because Refresh
 * reads its gameObject.
 */
using UnityEngine;

public class CollisionMask 
{
	// ==================================================================
	// Private members
	// ==================================================================
	[SerializeField]
	private Collider 	_collider;
	private int			mi_CollisionMask;

	
	// ==================================================================
	// Constructors and Destructors
	// ==================================================================
	public CollisionMask(Collider collider)
	{
		Collider = collider;
	}


	// ==================================================================
	// IVARs
	// ==================================================================
	public Collider Collider
	{
		get{ return _collider; }
		set{ _collider = value; Refresh(); }
	}

	/// <summary>
	/// Reflects the layer as of the last Refresh call, not the current layer.
	/// </summary>
	public int Mask{ get{ return mi_CollisionMask; } }
	

	// ==================================================================
	// Methods
	// ==================================================================
	public void Refresh()
	{
		mi_CollisionMask = PhysicsTools.GetCollisionLayerMask(Collider.gameObject.layer);
	}
}
