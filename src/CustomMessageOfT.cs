using UnityEngine;

//A very stupid message implementation

public class CustomMessage<T> : CustomMessage
{
	private T	mo_MessageContent;
   	/// <summary>
   	/// mb_HasMessage is the readable state for this frame; mb_HasBufferedMessage marks a pending
   	/// send waiting for the next Update.
   	/// </summary>
   	private bool	mb_HasMessage; 		//True once the current message can be read


	private T	mo_MessageContentBuffer;
	private bool mb_HasBufferedMessage;


	public CustomMessage()
	{
		
	}


	public CustomMessage(CustomMessageManager ao_Owner) :
	base(ao_Owner)
	{
		// Registration makes the manager call Update each frame, which promotes a sent message
		// into the readable slot.
		mo_Owner.RegisterMessageReceiver<T>(this);
	}

    /// <summary>
    /// Retrieves the current message.
    /// Make sure to check Has() first.
    /// </summary>
    /// <returns></returns>
	public T Get()
	{
		DebugTools.Assert(mb_HasMessage, "Tried to get message, but there is none!\n");

		return mo_MessageContent;
	}

	/// <summary>
	/// Buffered, not readable until the next Update; a second Send before then overwrites the
	/// first.
	/// </summary>
	public void Send(T ao_Message)
	{
		mo_MessageContentBuffer = ao_Message;
		mb_HasBufferedMessage = true;
    }

    public bool Has()
    {
        return mb_HasMessage;
    }

	public override void ClearMessage()
	{
		mb_HasMessage = false;
	}

	public override void Update()
	{
		if(GameFlowManager.IsPaused())
		{
			return;
		}

		//Immediately no longer current
		mb_HasMessage = false;
		
		//Only valid for a single frame
		if(mb_HasBufferedMessage)
		{
			mo_MessageContent = mo_MessageContentBuffer;
			
			mb_HasBufferedMessage = false;
			
			mb_HasMessage = true;
		}
	}
}
