/*
 * Destroys its GameObject once the assigned particle system is no longer alive.
 */
using UnityEngine;

public class ShurikenAutodestruct : MonoBehaviour
{
public ParticleSystem mo_ParticleSystem;

	void Update ()
	{
		if(!mo_ParticleSystem.IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
