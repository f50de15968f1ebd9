/*
 * Keeps every registered message in registration order and forwards Update to each unless the game
 * is paused. ClearAll clears each message, and it still runs while paused.
 */
using UnityEngine;
using System.Collections.Generic;


public class CustomMessageManager
{
	private List<CustomMessage>	mto_CustomMessageReceivers = new List<CustomMessage>();
	
	public CustomMessageManager()
	{
		
	}
	
	
	/// <summary>
	/// Receivers are only appended; duplicates are not checked and nothing removes an entry.
	/// </summary>
	public void RegisterMessageReceiver<T>(CustomMessage<T> ao_Message)
	{
		mto_CustomMessageReceivers.Add(ao_Message);
	}
	
	public void Update()
	{
		if(GameFlowManager.IsPaused())
		{
			return;
		}

		foreach(CustomMessage lo_Message in mto_CustomMessageReceivers)
		{
			lo_Message.Update();
		}
	}
	
	public void ClearAll()
	{
		foreach(CustomMessage lo_Message in mto_CustomMessageReceivers)
		{
			lo_Message.ClearMessage();
		}
	}
}
