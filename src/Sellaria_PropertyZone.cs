using UnityEngine;

/// <summary>
/// Pushes every property found under this zone onto each collider that stays inside it.
/// </summary>
public class Sellaria_PropertyZone : Sellaria_GameObject
{
	//NOTE: these are all the properties this zone should set.
	//It is filled awake, and we ignore things added during runtime
	private Sellaria_Property[]		mto_Property;

	
	
	protected override void Awake()
	{
		base.Awake();
		
		// Collected once here, including the zone's own object and inactive children excluded;
		// properties added later are never applied.
		mto_Property = gameObject.GetComponentsInChildren<Sellaria_Property>();
	}

	public Sellaria_Property[] pto_Property { get{ return mto_Property; } }
	
	
	/// <summary>
	/// Runs every physics step while a collider stays inside, so properties are reapplied
	/// continuously, not just on entry.
	/// </summary>
	public void OnTriggerStay(Collider other)
	{
		// Only properties on the collider's own object are touched, not on its parents or
		// children.
		Sellaria_Property[]		lto_OtherProperties = other.GetComponents<Sellaria_Property>();

		foreach (Sellaria_Property lo_OtherProperty in lto_OtherProperties)
		{
			foreach (Sellaria_Property lo_Property in pto_Property)
			{
				lo_OtherProperty.TryApplyProperty(lo_Property);
			}
		}
	}
}
