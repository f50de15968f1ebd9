/*
 * Singleton that Unity also runs in the editor. It serialises lists of path components and invalid
 * block indices, a sphere error size, the previous spawn and a block index, and defines no
 * behaviour here.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class TrackGeneratorSetup : ManagerSingleton<TrackGeneratorSetup>
{

  /// <summary>
  /// Serialised with the object but hidden from the Inspector.
  /// </summary>
  [HideInInspector][SerializeField]
  private List<PathComponent> mto_PathElementObjects = new List<PathComponent>();
  [SerializeField]
  private List<PathComponent> mto_StartingBlockPrefab;
  public float SphereErrorSize = 30.0f;
  [SerializeField][HideInInspector]
  private List<int> mti_InvalidBlocksIndex = new List<int>();
  PathComponent mo_PreviousPathSpawned = null;
  int mi_BlockIndex;
}
