/// <summary>
/// Event ids sent to Belnono's Sellaria_EventReceiver. ke_Count ends the list.
/// </summary>
public class BelnonoEventList : Sellaria_EventList<BelnonoEventList.eEvents>
{
	public enum eEvents
	{
		ke_Ride,
		ke_Hit,
		ke_Dodge,
		ke_SpeedBoost,
		ke_RideStart,
		ke_RideStop,
		ke_Count
	}
}
