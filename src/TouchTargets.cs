/// <summary>
/// Keeps one Vector3 message slot per touch target ID, and all slots share one
/// CustomMessageManager. Callers send, check and read targets by ID, and Update advances the shared
/// manager.
/// </summary>
public class TouchTargets
{
	public enum eTouchTargetID
	{
		ke_Default = 0,
		ke_Jump,
		ke_Ring,
		Count
	}

	private CustomMessageManager mo_CustomMessageManager;
	private CustomMessage<UnityEngine.Vector3>[] mto_TouchTargets;
	
	public TouchTargets()
	{
		mo_CustomMessageManager = new CustomMessageManager();
		
		// Count is the last enum member, so the array has exactly one slot per real ID.
		mto_TouchTargets = new CustomMessage<UnityEngine.Vector3>[(int)eTouchTargetID.Count];
		int li_Count = (int)eTouchTargetID.Count;
		for (int targetId = 0; targetId < li_Count; ++targetId)
		{
			mto_TouchTargets[targetId] = new CustomMessage<UnityEngine.Vector3>(mo_CustomMessageManager);
		}
	}
	
	public void Update()
	{
		// While the game is paused the manager is not updated, so pending messages keep their
		// state.
		if (GameFlowManager.IsPaused())
			return;
		
		mo_CustomMessageManager.Update();
	}
	
	public void SendTouchTarget(eTouchTargetID ae_TouchTargetID, UnityEngine.Vector3 av3_target)
	{
		mto_TouchTargets[(int)ae_TouchTargetID].Send(av3_target);
	}
	
	public bool HasTouchTarget(eTouchTargetID ae_TouchTargetID)
	{
		return mto_TouchTargets[(int)ae_TouchTargetID].Has();
	}
	
	public UnityEngine.Vector3 GetTouchTarget(eTouchTargetID ae_TouchTargetID)
	{
		return mto_TouchTargets[(int)ae_TouchTargetID].Get();
	}
	
	public void Reset()
	{
		// Clears every slot at once through the shared manager.
		mo_CustomMessageManager.ClearAll();
	}
}
