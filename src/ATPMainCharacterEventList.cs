/*
 * Main character event ids; ke_Count follows the last real event.
 */
using UnityEngine;

public class ATPMainCharacterEventList : Sellaria_EventList<ATPMainCharacterEventList.eEvents>
{
	public enum eEvents
	{
		ke_Jump,

		ke_Count
	}
}
