using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends physics events to the owner and to optional per-event callbacks, and keeps a list of
/// colliders to ignore.
/// </summary>
public class Sellaria_Collider : MonoBehaviour
{
	private const int ki_DefaultIgnoreColliderListSize = 2;
	public Collider mo_collider;
	public Sellaria_GameObject mo_owner;
	private CollisionMask mo_CollisionMask;

	public List<Collider> mto_IgnoredColliders;
	public bool mb_ForwardEventsToOwner = false;

	virtual protected void Awake()
	{
		mo_collider = GetComponent<Collider>();
		DebugTools.Assert(mo_collider != null, string.Format("Sellaria_Collider {0} has no mo_collider\n", gameObject.name));
		DebugTools.Assert(mo_owner != null, string.Format("Sellaria_Collider {0} has no mo_owner\n", gameObject.name));
		mo_CollisionMask = new CollisionMask(mo_collider);
		// The list from the inspector is replaced here, so only colliders added through
		// IgnoreCollider at run time are kept.
		mto_IgnoredColliders = new List<Collider>(ki_DefaultIgnoreColliderListSize);
	}

	virtual protected void Start()
	{
	}

	virtual protected void OnDestroy()
	{
	}

	private void OnEnable()
	{
		if (mto_IgnoredColliders != null)
		{
			foreach (Collider c in mto_IgnoredColliders)
			{
				// IgnoreCollision is applied only when both objects are active, so it is applied
				// again on enable for entries that were skipped.
				if (c.gameObject.activeInHierarchy && mo_collider.gameObject.activeInHierarchy)
				{
					Physics.IgnoreCollision(mo_collider, c, true);
				}
			}
		}
	}

	public Collider GetCollider()
	{
		return (mo_collider);
	}

	public Sellaria_GameObject GetOwner()
	{
		return (mo_owner);
	}

	public int CollisionMask
	{
		get
		{
			return mo_CollisionMask.Mask;
		}
	}

	/// <summary>
	/// Collision delegate
	/// </summary>
	public delegate void CollisionCallback(Collision collision);
	/// <summary>
	/// One slot for each eCollisionCallbackType value, indexed by its integer; a new enum value
	/// needs a larger array.
	/// </summary>
	private CollisionCallback[] mto_CollisionCallback = new CollisionCallback[3];

	public enum eCollisionCallbackType
	{
		ke_Enter = 0,
		ke_Exit,
		ke_Stay,
	}

	public void SetCollisionCallback(eCollisionCallbackType ae_CollisionCallbackType, CollisionCallback ao_CollisionCallback)
	{
		// Each type holds one callback, so setting it replaces the previous one and setting null
		// clears it.
		mto_CollisionCallback[(int)ae_CollisionCallbackType] = ao_CollisionCallback;
	}

	private void ExecuteCollisionCallback(eCollisionCallbackType ae_CollisionCallbackType, Collision ao_Collision)
	{
		if (mto_CollisionCallback[(int)ae_CollisionCallbackType] != null)
		{
			mto_CollisionCallback[(int)ae_CollisionCallbackType](ao_Collision);
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if (mb_ForwardEventsToOwner)
		{
			// The owner is called before the local callback.
			mo_owner.HandleOnCollisionEnter(collision);
		}
		ExecuteCollisionCallback(eCollisionCallbackType.ke_Enter, collision);
	}

	void OnCollisionExit(Collision collision)
	{
		if (mb_ForwardEventsToOwner)
		{
			mo_owner.HandleOnCollisionExit(collision);
		}
		ExecuteCollisionCallback(eCollisionCallbackType.ke_Exit, collision);
	}

	void OnCollisionStay(Collision collision)
	{
		if (mb_ForwardEventsToOwner)
		{
			mo_owner.HandleOnCollisionStay(collision);
		}
		ExecuteCollisionCallback(eCollisionCallbackType.ke_Stay, collision);
	}

	/// <summary>
	/// Trigger delegate
	/// </summary>
	public delegate void TriggerCallback(Collider ao_Other);
	/// <summary>
	/// Sized to the three eTriggerCallbackType values and indexed by them.
	/// </summary>
	private TriggerCallback[] mto_TriggerCallback = new TriggerCallback[3];

	public enum eTriggerCallbackType
	{
		ke_Enter = 0,
		ke_Exit,
		ke_Stay,
	}

	public void SetTriggerCallback(eTriggerCallbackType ae_TriggerCallbackType, TriggerCallback ao_TriggerCallback)
	{
		mto_TriggerCallback[(int)ae_TriggerCallbackType] = ao_TriggerCallback;
	}

	private void ExecuteTriggerCallback(eTriggerCallbackType ae_TriggerCallbackType, Collider ao_Other)
	{
		if (mto_TriggerCallback[(int)ae_TriggerCallbackType] != null)
		{
			mto_TriggerCallback[(int)ae_TriggerCallbackType](ao_Other);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (mb_ForwardEventsToOwner)
		{
			// The owner is also given this collider, so it can tell which of its colliders was
			// hit.
			mo_owner.HandleOnTriggerEnter(mo_collider, other);
		}
		ExecuteTriggerCallback(eTriggerCallbackType.ke_Enter, other);
	}

	void OnTriggerExit(Collider other)
	{
		if (mb_ForwardEventsToOwner)
		{
			mo_owner.HandleOnTriggerExit(mo_collider, other);
		}
		ExecuteTriggerCallback(eTriggerCallbackType.ke_Exit, other);
	}

	void OnTriggerStay(Collider other)
	{
		if (mb_ForwardEventsToOwner)
		{
			mo_owner.HandleOnTriggerStay(mo_collider, other);
		}
		ExecuteTriggerCallback(eTriggerCallbackType.ke_Stay, other);
	}

	/// <summary>
	/// Looks on the collider's own object first, then on the owner of its Sellaria_Collider; returns
	/// null when neither has the component.
	/// </summary>
	public static T GetComponentFromCollider<T>(Collider ao_collider) where T : Component
	{
		// look for a component on the collider's gameObject.
		T component = ao_collider.gameObject.GetComponent(typeof(T)) as T;

		if (component != null)
		{
			//return the component.
			return component;
		}
		else
		{
			//so search the Sellaria_GameObject on the gameObject and get components on children
			Sellaria_Collider collider = ao_collider.GetComponent<Sellaria_Collider>();
			if (collider != null)
			{
				component = collider.GetOwner().GetComponent(typeof(T)) as T;
				if (collider != null)
				{
					return (component);
				}
			}
		}
		//else return null
		return null;
	}

	/// <summary>
	/// Returns null, not an empty array, when no Sellaria_Collider is found; an owner without matches
	/// gives an empty array.
	/// </summary>
	public static T[] GetComponentsFromCollider<T>(Collider ao_collider) where T : Component
	{
		// look for a component on the collider's gameObject.
		T[] components = ao_collider.gameObject.GetComponents<T>();

		if (components.Length>0)
		{
			//return the component.
			return components;
		}
		else
		{
			//so search the Sellaria_GameObject on the gameObject and get components on children
			Sellaria_Collider collider = ao_collider.GetComponent<Sellaria_Collider>();
			if (collider != null)
			{
				components = collider.GetOwner().GetComponents<T>();
				if (collider != null)
				{
					return components;
				}
			}
		}
		//else return null
		return (null);
	}

	/// <summary>
	/// Same two-step lookup as GetComponentFromCollider, but it also searches child objects.
	/// </summary>
	public static T GetComponentFromColliderChildren<T>(Collider ao_collider) where T : Component
	{
		// look for a component on the collider's gameObject.
		T component = ao_collider.gameObject.GetComponentInChildren(typeof(T)) as T;

		if (component != null)
		{
			//return the component.
			return component;
		}
		else
		{
			//so search the Sellaria_GameObject on the gameObject and get components on children
			Sellaria_Collider collider = ao_collider.GetComponent<Sellaria_Collider>();
			if (collider != null)
			{
				component = collider.GetOwner().GetComponentInChildren(typeof(T)) as T;
				if (collider != null)
				{
					return component;
				}
			}
		}
		//else return null
		return null;
	}

	/// <summary>
	/// Ignores the collider, to avoid collisions with it when both are enabled.
	/// </summary>
	/// <param name='ao_Collider'>
	/// Ao_ collider.
	/// </param>
	public void IgnoreCollider(Collider ao_Collider)
	{
		//if collider is not already in the list
		if (!mto_IgnoredColliders.Exists(p => p == ao_Collider))
		{
			//add it to the list
			mto_IgnoredColliders.Add(ao_Collider);
			//if the other collider is active
			if (ao_Collider.gameObject.activeInHierarchy && mo_collider.gameObject.activeInHierarchy)
			{
				//deactivate collisions
				Physics.IgnoreCollision(mo_collider, ao_Collider, true);
			}
		}
	}

	public void IgnoreCollider(Sellaria_Collider ao_Collider)
	{
		IgnoreCollider(ao_Collider.GetCollider());
	}
}
