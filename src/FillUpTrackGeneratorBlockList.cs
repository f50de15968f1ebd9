/*
 * Holds inspector references to a blocks parent and a list of track generators; this class has no
 * logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class FillUpTrackGeneratorBlockList : MonoBehaviour
{
	#region fields
	[SerializeField]
	public GameObject BlocksParent=null;
	[SerializeField]
	public List<TrackGenerator> TrackGenerators=null;

	#endregion // fields
}
