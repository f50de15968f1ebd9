/*
 * Touch control with no behaviour beyond InputControl; each override only calls the base.
 */
using UnityEngine;

public class TouchPad : InputControl {
  
  protected override void Awake () {
    base.Awake ();
	}
	
	protected override void Start () {
    base.Start();
	}
  protected override void OnDestroy() {
    base.OnDestroy();
  }
}
