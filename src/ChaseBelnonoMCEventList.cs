/*
 * Event identifiers sent to the runner through its event receiver; ke_Count comes last, so its
 * value equals the seven entries before it.
 */
using UnityEngine;

public class ChaseBelnonoMCEventList : Sellaria_EventList<ChaseBelnonoMCEventList.eEvents>
{
    public enum eEvents
    {
        ke_CollisionWithBelnono,

        ke_Hit,

        ke_InDodgeZone,

        ke_StrafeRight,
        ke_StrafeLeft,
        ke_Jump,
        ke_Slide,

        ke_Count
    }
}
