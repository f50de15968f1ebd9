/*
 * Holds one configured event number and an event list. It delivers that number to a receiver only
 * when both lists report the same event type; otherwise the call does nothing. GetEventType
 * returns null when no list is assigned.
 */
using System;
using UnityEngine;


public class Sellaria_EventSender :MonoBehaviour 
{
    [SerializeField]
    private int mi_EventToSend;
    [SerializeField]
    private Sellaria_EventList mo_EventList = null;

    public Sellaria_EventReceiver mo_DebugEventReceiver;

    //************************************************
    protected virtual void Awake()
    {
    }

    //************************************************
    protected virtual void Start()
    {
    }

    //************************************************
    protected virtual void OnDestroy()
    {
    }

    //***********************************************
    public Sellaria_EventList po_EventList
    {
        get{return mo_EventList;}
		set{mo_EventList = value;}
    }

    //************************************************
    public Type GetEventType()
    {
        if (mo_EventList != null)
        {
            return mo_EventList.GetEventType();
        }

        return null;
    }

    //************************************************
    public void SendEventToEventReceiver(Sellaria_EventReceiver ao_EventReceiver)
    {
        // A type mismatch is skipped silently here, unlike the receiver's typed overloads, which
        // assert; the receiver checks the given type again.
        if(GetEventType() == ao_EventReceiver.GetEventType())
        {
            ao_EventReceiver.SendEvent(mi_EventToSend, GetEventType());
        }
    }
}
