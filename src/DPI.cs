using UnityEngine;

public class DPI : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
			
			this.GetComponent<TextMesh>().text = Screen.dpi.ToString();
	}
}
