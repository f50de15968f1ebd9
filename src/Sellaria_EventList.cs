/*
 * Component set in the inspector that reports its generic argument as the event type, which
 * receivers and senders use to check events.
 */
using System;
using UnityEngine;

public class Sellaria_EventList<T> : Sellaria_EventList
{
    override public Type GetEventType()
    {
        return typeof(T);
    }
}

public abstract class Sellaria_EventList :MonoBehaviour
{
    public abstract Type GetEventType();
}
