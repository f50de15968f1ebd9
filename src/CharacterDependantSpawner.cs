/*
 * On Awake, instantiates the prefab at the selected character's index and attaches it under this
 * object; the table needs an entry for every character index.
 */
using UnityEngine;

public class CharacterDependantSpawner : MonoBehaviour
{
	public GameObject[] CharacterDependantSpawnerTable;
	
	
	#region MonoBehaviour functions
	protected virtual void Awake()
	{
		
        Tools.CreateAndAttachToObject(CharacterDependantSpawnerTable[(int)GameManager.SelectedCharacter], this.transform);
	}
	#endregion // MonoBehaviour functions
}
