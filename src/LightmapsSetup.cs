/*
 * A data-only component that exposes PrefabsOffset, which is 50 by default.
 */
using UnityEngine;

public class LightmapsSetup : MonoBehaviour
{
   public float PrefabsOffset = 50;
}
