/*
 * Abstract message slot holding an optional owning CustomMessageManager, with per-tick Update and
 * ClearMessage hooks.
 */
using UnityEngine;

public abstract class CustomMessage 
{
	
	protected CustomMessageManager	mo_Owner;
	
	
	public CustomMessage()
	{
		
	}


	public CustomMessage(CustomMessageManager ao_Owner)
	{
		mo_Owner = ao_Owner;
	}	
	

	public abstract void Update();
	
	public abstract void ClearMessage();
}
