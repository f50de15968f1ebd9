using UnityEngine;

/*
 * Base class for all custom properties.
 */
public abstract class Sellaria_Property : MonoBehaviour
{
	/*
	 * Sets the property if it is of the same kind.
	 */
	public void TryApplyProperty(Sellaria_Property ao_Property)
	{
		if( IsEqual(ao_Property) )
		{
			SetProperty(ao_Property);	
		}
	}
	
	/// <summary>
	/// Called only after IsEqual accepts the argument, so implementations can cast it to their own
	/// type.
	/// </summary>
	protected abstract void SetProperty(Sellaria_Property ao_Property);
	
	
	/*
	 * The default implementation checks that both behaviours are of the same type.
	 */
	protected virtual bool IsEqual(Sellaria_Property ao_Property)
	{
		// Exact runtime type match: a subclass and its base never count as equal.
		return ao_Property.GetType() == GetType();
	}
}
