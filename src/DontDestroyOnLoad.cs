/*
 * Keeps this object's root across scene loads once Start runs.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

	void Start () {
        DontDestroyOnLoad(this);
	}

	void Update () {
	}
}
