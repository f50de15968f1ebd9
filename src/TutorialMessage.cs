using System;
using 
    UnityEngine;

/// <summary>
/// Message send to the Tuto Manager to do some stuff like changing the current area, or ending the tutorial before the last stage.
/// </summary>
public class TutorialMessage<T> : Sellaria_CustomMessage<TutorialMessage<T>>
    where T : struct, IComparable, IConvertible, IFormattable
{
    [SerializeField]
    private T _tutorialMessageID;

    public T TutorialMessageID
    {
        get { return _tutorialMessageID; }
        set { _tutorialMessageID = value; }
    }


    /// <summary>
    /// Keeps the message only if it is the same TutorialMessage&lt;T&gt;; any other type leaves
    /// nothing pending.
    /// </summary>
    protected override void SendCustomMessage(Sellaria_CustomMessage customMessage)
    {
        _receivedMessage = null;
        TutorialMessage<T> instance = customMessage as TutorialMessage<T>;
        if (instance != null)
        {
            _receivedMessage = instance;
        }
    }
    protected override void ReceiveCustomMessage()
    {
        if (_receivedMessage != null)
        {
            HasMessage = true;
            TutorialMessageID = _receivedMessage.TutorialMessageID;
        }
        // Cleared after reading, so each sent message is received once.
        _receivedMessage = null;
    }

    protected override void Clear()
    {
    }
}
