/*
 * Forwards trigger enters and exits to the tutorial manager singleton, with this object and its
 * StateName, only for colliders that resolve to a ChaseBelnonoMC.
 */
using UnityEngine;

public class CA_TutorialEvent : MonoBehaviour
{
	public string StateName;

	public void OnTriggerEnter(Collider otherCollider)
	{
		if (Sellaria_Collider.GetComponentFromCollider<ChaseBelnonoMC>(otherCollider) != null)
		{
			CA_TutorialManager.Instance.TriggerEnter(gameObject, StateName);
			
		}
	}
	public void OnTriggerExit(Collider otherCollider)
	{
		if (Sellaria_Collider.GetComponentFromCollider<ChaseBelnonoMC>(otherCollider) != null)
		{
			CA_TutorialManager.Instance.TriggerExit(gameObject,StateName);
		
		}
	}
}
