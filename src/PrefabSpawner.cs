/*
 * Spawns one copy of the serialized prefab in Awake and passes it to Tools.AttachObjectToTarget
 * with this transform. An override of Awake must call base.Awake to keep the instance.
 */
using UnityEngine;

public class PrefabSpawner : MonoBehaviour
{
	[SerializeField] private GameObject _prefab;
	public GameObject Prefab { get { return _prefab; } }

	private GameObject _instance;
	public GameObject Instance { get { return _instance; } private set { _instance = value; } }

	protected virtual void Awake()
	{
		Instance = Instantiate(Prefab) as GameObject;
		Tools.AttachObjectToTarget(Instance.transform, transform);
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}
}
