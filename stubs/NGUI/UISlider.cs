// Stand-in for NGUI 2 (outside code): UISlider, which keeps its value and reports each change to onValueChange and to eventReceiver.functionName.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public enum Direction { Horizontal }
	public delegate void OnValueChange(float val);

	public Direction direction = Direction.Horizontal;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public OnValueChange onValueChange;
	[SerializeField] float rawValue = 1f;

	public float sliderValue { get { return rawValue; } set { Set(value, false); } }

	// The start value is reported once, so listeners show it.
	void Start()
	{
		Set(rawValue, true);
	}

	void Set(float value, bool force)
	{
		value = Mathf.Clamp01(value);
		if (!force && value == rawValue) return;
		rawValue = value;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		if (onValueChange != null) onValueChange(value);
	}
}
