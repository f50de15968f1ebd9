using UnityEngine;

public class AutoDestructShuriken : MonoBehaviour {
	
	private ParticleSystem mo_ParticleSystem;
	
	// Use this for initialization
	void Awake()
	{
		mo_ParticleSystem = GetComponent<ParticleSystem>();
		// Later lookups assume this component exists; only a debug assert reports a missing one.
		DebugTools.Assert(mo_ParticleSystem != null, 
						   string.Format("AutoDestructShuriken {0} has no mo_ParticleSystem\n", gameObject.name));
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// IsAlive turns false once every particle has died and emission has stopped, so looping
		// systems never get destroyed.
		if (!mo_ParticleSystem.IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
