/*
 * Loads the win scene when the main character's collider enters this trigger; other colliders are
 * ignored.
 */
using UnityEngine;

public class EndLevelZone : MonoBehaviour
{
    public Floor Owner;

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == Owner.GameManager.MainCharacter.Collider.gameObject)
        {
            GameFlowManager.LoadScene("TempYouWin");
        }
    }
}
