/*
 * On each trigger-stay, it finds the custom-message components reachable from the other collider
 * and offers each one every message component under this zone. TrySendCustomMessage lets only
 * pairs of the same type through.
 */
using UnityEngine;

public class Sellaria_CustomMessageZone : Sellaria_GameObject
{
	Sellaria_CustomMessage[] mto_CustomMessage;

	protected override void Awake()
	{
		base.Awake();
		// Collected once, including children, so components added later are not offered.
		mto_CustomMessage = gameObject.GetComponentsInChildren<Sellaria_CustomMessage>();
	}

	public Sellaria_CustomMessage[] pto_CustomMessage
	{
		get
		{
			return (mto_CustomMessage);
		}
	}

	public void OnTriggerStay(Collider other)
	{
		Sellaria_CustomMessage[] targetCustomMessages = Sellaria_Collider.GetComponentsFromCollider<Sellaria_CustomMessage>(other);
		// A null result means the other collider has no matching component and no Sellaria_Collider.
		if (targetCustomMessages == null)
		{
			return;
		}
		foreach (Sellaria_CustomMessage targetMessage in targetCustomMessages)
		{
			foreach (Sellaria_CustomMessage ownerMessage in pto_CustomMessage)
			{
				targetMessage.TrySendCustomMessage(ownerMessage);
			}
		}
	}
}
