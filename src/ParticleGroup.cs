/*
 * Gathers the particle systems, legacy particle emitters and trail renderers on this object and
 * its children, and starts or stops them all together. Awake collects the lists once and then,
 * like OnEnable, plays or stops them according to _playOnAwake, while IsPlaying records the last
 * Play or Stop call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleGroup : MonoBehaviour
{
	public bool _playOnAwake;
	private bool _isPlaying;
	private List<ParticleSystem> _particleSystems = new List<ParticleSystem>();
	private List<ParticleEmitter> _particleEmitters = new List<ParticleEmitter>();
	private List<TrailRenderer> _trailRenderers = new List<TrailRenderer>();
	
	protected virtual void Awake()
	{
		//particleSystem
		_particleSystems.AddRange(gameObject.GetComponentsInChildren<ParticleSystem>());
		_particleSystems.AddRange(gameObject.GetComponents<ParticleSystem>());
		
		//particleEmitter
		_particleEmitters.AddRange(gameObject.GetComponentsInChildren<ParticleEmitter>());
		_particleEmitters.AddRange(gameObject.GetComponents<ParticleEmitter>());
		
		//trailRenderer
		_trailRenderers.AddRange(gameObject.GetComponentsInChildren<TrailRenderer>());
		_trailRenderers.AddRange(gameObject.GetComponents<TrailRenderer>());
		
		if ( _playOnAwake )
			Play();
		else
			Stop();
	}
	
	protected virtual void OnEnable()
	{
		if ( _playOnAwake )
			Play();
		else
			Stop();
	}
	
	public bool IsPlaying
	{
		get
		{
			return _isPlaying;
		}
		
		// The protected setter lets subclasses change the flag while outside code can only read
		// it.
		protected set
		{
			_isPlaying = value;
		}
	}
	
	public void Play()
	{
		IsPlaying = true;
		
		foreach (var particleEmitter in _particleEmitters)
		{
			particleEmitter.enabled = true;
			particleEmitter.Emit();
		}
	
		foreach (var particleSystem in _particleSystems)
		{
			particleSystem.Play();
		}
		
		foreach (var trailRenderer in _trailRenderers)
		{
			trailRenderer.enabled = true;
		}
	}
	
	public void Stop()
	{
		IsPlaying = false;
		
		foreach (ParticleEmitter particleEmitter in _particleEmitters)
		{
			particleEmitter.enabled = false;
			// ClearParticles removes the live particles at once, whereas ParticleSystem.Stop below
			// halts emission and lets existing particles finish.
			particleEmitter.ClearParticles();
		}
	
		foreach (var particleSystem in _particleSystems)
		{
			particleSystem.Stop();
		}
	
		foreach (var trailRenderer in _trailRenderers)
		{
			trailRenderer.enabled = false;
		}
	}
}
