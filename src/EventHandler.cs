/*
 * Double-buffered event flags. SendEvent records an event into the received set. ReceiveEvents
 * replaces the current set with the received one and then clears it, so CheckEvent only sees
 * events sent before the last ReceiveEvents call. The generic subclass turns an enum value into
 * its int with Convert.ToInt32 and then uses the same flags.
 */
using System;


public class EventHandler<T> : EventHandler where T:struct, IComparable, IFormattable, IConvertible
{
	public void SendEvent(T ae_event)
	{
		base.SendEvent(Convert.ToInt32(ae_event));
	}
	
	public bool CheckEvent(T ae_event)
	{
		return base.CheckEvent(Convert.ToInt32(ae_event));
	}
}

public class EventHandler
{
	protected Flags mo_eventFlags;
	protected Flags mo_receivedEventFlags;
	
	//************************************************
	public EventHandler()
	{
		mo_eventFlags = new Flags();
		mo_receivedEventFlags = new Flags();
	}
	
	//************************************************
	private void SetEvent(int ae_event)
	{
		mo_eventFlags.SetFlag(ae_event);
	}
	
	//************************************************
	public void SendEvent(int ae_event)
	{
		mo_receivedEventFlags.SetFlag(ae_event);
	}
	
	//************************************************
	public bool CheckEvent(int ae_event)
	{
		return mo_eventFlags.GetFlag(ae_event);
	}
	
	//************************************************
	public void ReceiveEvents()
	{
		// Clearing first stops events from the previous cycle from carrying over.
		ClearAllEvents();
		mo_eventFlags.SetFlags(mo_receivedEventFlags);
		mo_receivedEventFlags.ClearAllFlags();
	}
	
	//************************************************
	public void ClearAllEvents()
	{
		mo_eventFlags.ClearAllFlags();
	}
}
