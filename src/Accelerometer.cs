using UnityEngine;

public class Accelerometer : MonoBehaviour {
	
	UILabel _text;
	
	// Use this for initialization
	void Start () {
		_text = this.GetComponent<UILabel>();
	}

    	// Update is called once per frame
	public void Update () {
			if(InputController.GetInstance() != null)
				_text.text = InputController.GetInstance().GetAccelerometerForceX().ToString();
	}	
}
