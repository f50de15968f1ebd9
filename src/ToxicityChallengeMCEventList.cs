using UnityEngine;

/// <summary>
/// Marine Creature Event List
/// </summary>
public class ToxicityChallengeMCEventList :
	Sellaria_EventList<ToxicityChallengeMCEventList.eEvents>
{
	public enum eEvents
	{
		/// <summary>
		/// Values start at 0 and are contiguous. ke_Count is a sentinel, not an event.
		/// </summary>
		ke_Jump = 0,
		ke_Slide,
		ke_HitUrchin,
		ke_Hurt,
		ke_RemoveUrchin,

		ke_Count,
	} //End of: eEvents
} //End of: ToxicityChallengeMCEventList
