using UnityEngine;

/// <summary>
/// Message exchanged between matching components; a receiver clears and reads again once after each
/// physics step.
/// </summary>
public abstract class Sellaria_CustomMessage : MonoBehaviour
{
	[SerializeField]
	private bool _isReceiver = false;

	private bool _doReceive = false;
	private bool _hasMessage = false;

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="Sellaria_CustomMessage"/> is a receiver.
	/// </summary>
	/// <value>
	/// <c>true</c> if is receiver; otherwise, <c>false</c>.
	/// </value>
	public bool IsReceiver
	{
		get { return _isReceiver; }
		set { _isReceiver = value; }
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="Sellaria_CustomMessage"/> has message.
	/// </summary>
	/// <value>
	/// <c>true</c> if has message; otherwise, <c>false</c>.
	/// </value>
	public bool HasMessage
	{
		get { return _hasMessage; }
		protected set { _hasMessage = value; }
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected virtual void Update()
	{
		if (GameFlowManager.IsPaused())
		{
			return;
		}
	}

	/// <summary>
	/// Fixeds the update.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		if (GameFlowManager.IsPaused())
		{
			return;
		}

		// Marks that a physics step has run, so LateUpdate reads again only after trigger
		// callbacks have had a chance to deliver.
		_doReceive = true;
	}

	/// <summary>
	/// Lates the update.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if (GameFlowManager.IsPaused())
		{
			return;
		}

		// Clear and reset come before the receive step, so messages sent in the last physics step
		// are read once and then dropped.
		if (_doReceive && _isReceiver)
		{
			Clear();
			HasMessage = false;
			ReceiveCustomMessage();
			_doReceive = false;
		}
	}

	/// <summary>
	/// Tries the send custom message.
	/// </summary>
	public void TrySendCustomMessage(Sellaria_CustomMessage ao_CustomMessage)
	{
		// Only a component of exactly the same type receives a message.
		if (IsEqual(ao_CustomMessage))
		{
			SendCustomMessage(ao_CustomMessage);
		}
	}

	/// <summary>
	/// Determines whether this instance is equal the specified customMessage.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is equal the specified customMessage; otherwise, <c>false</c>.
	/// </returns>
	protected virtual bool IsEqual(Sellaria_CustomMessage customMessage)
	{
		// Compares exact runtime types, so a subclass and its base never match.
		return (customMessage.GetType() == GetType());
	}

	/// <summary>
	/// Sends the custom message.
	/// </summary>
	protected abstract void SendCustomMessage(Sellaria_CustomMessage customMessage);

	/// <summary>
	/// Receives the custom message.
	/// </summary>
	protected abstract void ReceiveCustomMessage();

	/// <summary>
	/// Clear this instance.
	/// </summary>
	protected abstract void Clear();
}

/// <summary>
/// Typed variant that keeps the received payload as a component.
/// </summary>
public abstract class Sellaria_CustomMessage<T> : Sellaria_CustomMessage where T : Component
{
	public T _receivedMessage;
}
