/*
 * Turns an inspector list of name and particle-group pairs into a name-keyed dictionary of created
 * groups in Awake. SetSnapPoints then reparents groups onto transforms with matching names. Play
 * and Stop look groups up by name and quietly ignore unknown names.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Instantizes all the particle effects and attaches them
 * to the snap points we define here. Neat!
 * 
 */
public class ParticlePrefabDictionary : MonoBehaviour 
{

	[SerializeField]
	protected Pair[]								_editorDictionary;
	protected Dictionary<string, ParticleGroup>		_dictionary;

	public Dictionary<string, ParticleGroup> 		GeneratedDictionary { get { return _dictionary;} }

	protected virtual void Awake()
	{
		// Pre-sized to the pair count; Add throws on a duplicate name, so names must be unique.
		_dictionary = new Dictionary<string, ParticleGroup>(_editorDictionary.Length);
	
		foreach (Pair item in _editorDictionary)
		{
			// Stores whatever ParticleGroup the helper returns for the entry's item under this
			// transform.
			ParticleGroup psg = Tools.CreateAndAttachToObject<ParticleGroup>(item._item, this.transform);

			_dictionary.Add(item._name, psg);
		}
	}
	

	public void SetSnapPoints(Dictionary<string, Transform> snapPoints)
	{
		foreach (KeyValuePair<string, Transform> point in snapPoints)
		{
			ParticleGroup psg = null;
			
			// Snap points with no matching group name are skipped.
			if(_dictionary.TryGetValue(point.Key, out psg))
			{
				Tools.AttachObjectToTarget(psg.gameObject.transform, point.Value);
			}
		}
	}
	
	public void Play(string name)
	{
		ParticleGroup psg;
		
		if(_dictionary.TryGetValue(name, out psg))
		{
			psg.Play();
		}
	}
	
	public void Stop(string name)
	{
		ParticleGroup psg;
		
		if(_dictionary.TryGetValue(name, out psg))
		{
			// Stops only a group that is playing.
			if(psg.IsPlaying)
			{
				psg.Stop();
			}
		}
	}

	[System.Serializable]
	public class Pair
	{
		public string _name;
		public ParticleGroup _item;
	}
}
