/*
 * Collects integer event flags and exposes them one step later, typed by the enum that its
 * assigned event list reports. Senders call SendEvent, which sets bits in a received set. After a
 * FixedUpdate has run, the next LateUpdate swaps those bits into the current set that CheckEvent
 * reads, then clears the received set. The current flags stay until the next swap, which needs
 * another FixedUpdate, and frames without one keep showing the same events. The typed overloads
 * compare the given type with the list's type and fail a DebugTools assertion on a mismatch.
 */
using System;
using UnityEngine;

public class Sellaria_EventReceiver :MonoBehaviour
{
    public bool mb_Debug;

    [SerializeField]
    private Sellaria_EventList mo_EventList = null;

    protected Flags mo_eventFlags;
    protected Flags mo_receivedEventFlags;

    /// <summary>
    /// FixedUpdate sets this and LateUpdate consumes it, so swaps follow physics steps; several
    /// fixed steps in one frame still cause only one swap.
    /// </summary>
    bool mb_FixedUpdateOccured = false;

    //************************************************
    protected virtual void Awake()
    {
        mo_eventFlags = new Flags();
        mo_receivedEventFlags = new Flags();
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
    }

    //************************************************
    protected virtual void Update()
    {
        if (GameFlowManager.IsPaused())
        {
            return;
        }

        if(mb_Debug)
        {
            // With mb_Debug on, the current flags are printed every unpaused frame.
            mo_eventFlags.DebugPrintFlag();
        }
    }

    //************************************************
    protected virtual void FixedUpdate()
    {
        if (GameFlowManager.IsPaused())
        {
            return;
        }

        mb_FixedUpdateOccured = true;
    }

    //************************************************
    protected virtual void LateUpdate()
    {
        // While paused no swap happens, so sent events wait in the received set.
        if (GameFlowManager.IsPaused())
        {
            return;
        }

        if(mb_FixedUpdateOccured)
        {
            ReceiveEvents();
            mb_FixedUpdateOccured = false;
        }
    }

    //************************************************
    public Type GetEventType()
    {
        return mo_EventList.GetEventType();
    }

    //************************************************
    public void SendEvent<T>(T ae_Event) where T:struct, IComparable, IFormattable, IConvertible
    {
        // The enum is converted with Convert.ToInt32 only after the type matches. On a mismatch
        // nothing is recorded, and the assert logs this object's hierarchy path and pauses.
        if(typeof(T) == GetEventType())
        {
            SendEvent(Convert.ToInt32(ae_Event));
        }
        else
        {
            DebugTools.Assert(false, string.Format("{0}\n", string.Format("{0} unsuported Event type {1}!\n", DebugTools.GetHierarchy(this.gameObject), typeof(T))));
        }
    }
    
    //************************************************
    public bool CheckEvent<T>(T ae_Event) where T:struct, IComparable, IFormattable, IConvertible
    {
        if(typeof(T) == GetEventType())
        {
            return CheckEvent(Convert.ToInt32(ae_Event));
        }
        else
        {
            DebugTools.Assert(false, string.Format("{0}\n", string.Format("{0} unsuported Event type {1}!\n", DebugTools.GetHierarchy(this.gameObject), typeof(T))));
        }

        // Reached only after a failed type check, and returns false.
        return false;
    }

    //************************************************
    public void SendEvent(int ai_Event, Type ao_Type)
    {
        // Non-generic overload for callers that hold an int and a Type, as the event sender does.
        if(ao_Type == GetEventType())
        {
            SendEvent(ai_Event);
        }
        else
        {
            DebugTools.Assert(false, string.Format("{0}\n", string.Format("{0} unsuported Event type {1}!\n", DebugTools.GetHierarchy(this.gameObject), ao_Type)));
        }
    }

    //************************************************
    public bool CheckEvent(int ai_Event, Type ao_Type)
    {
        if(ao_Type == GetEventType())
        {
            return CheckEvent(ai_Event);
        }
        else
        {
            DebugTools.Assert(false, string.Format("{0}\n", string.Format("{0} unsuported Event type {1}!\n", DebugTools.GetHierarchy(this.gameObject), ao_Type)));
        }

        return false;
    }


    //************************************************
    private void SendEvent(int ae_event)
    {
        // Writes to the received set, not the current one, so CheckEvent does not see a sent event
        // until the next swap.
        mo_receivedEventFlags.SetFlag(ae_event);
    }

    //************************************************
    private bool CheckEvent(int ae_event)
    {
        return mo_eventFlags.GetFlag(ae_event);
    }

    //************************************************
    private void ReceiveEvents()
    {
        // Clearing before copying drops last cycle's events, so each swap shows only the newly
        // received ones.
        ClearAllEvents();
        mo_eventFlags.SetFlags(mo_receivedEventFlags);
        mo_receivedEventFlags.ClearAllFlags();
    }

    //************************************************
    private void ClearAllEvents()
    {
        mo_eventFlags.ClearAllFlags();
    }
}
