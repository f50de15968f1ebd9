/*
 * At Awake, collects every event sender on this object and its children. On each physics step that
 * a collider stays inside the trigger, it sends every sender's event to the receiver found for
 * that collider, if there is one.
 */
using UnityEngine;

public class Sellaria_EventSenderTriggerZone : Sellaria_GameObject
{
    Sellaria_EventSender[] mto_EventSender = null;

    protected override void Awake()
    {
        base.Awake();

        // The senders are gathered only once, so senders added later are not included.
        mto_EventSender      = gameObject.GetComponentsInChildren<Sellaria_EventSender>(); 
    }

    public Sellaria_EventSender[] pto_EventSender 
    {get{return mto_EventSender;}}

    public void OnTriggerStay(Collider other)
    {
        Sellaria_EventReceiver lo_EventReceiver = Sellaria_Collider.GetComponentFromCollider<Sellaria_EventReceiver>(other);

        if (lo_EventReceiver != null)
        {
            foreach (Sellaria_EventSender       lo_EventSender      in  pto_EventSender)
            {
                lo_EventSender.SendEventToEventReceiver(lo_EventReceiver);
            }
        }
    }
}
