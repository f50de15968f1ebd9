/*
 * Lights a row of bar sprites up to a target count, easing the shown value toward WantedValue each
 * frame. Awake gathers the children of Bars, orders them by name, takes the first UISprite under
 * each and paints them once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillBar : MonoBehaviour {
	public GameObject Bars;
	private List<UISprite> _bars;

	public int WantedValue;
	private float _currentValue;

	public Color BarsStartColor;
	public Color BarsEndColor;


	//------------------------------------------------------------
	// Use this for initialization
	private void Awake() {
		
		List<GameObject> bars = new List<GameObject>();
		
		Transform barsContent = Bars.transform;
		int barsTotal = barsContent.GetChildCount();
		for(int i = 0; i < barsTotal; ++i)
		{
			bars.Add(barsContent.GetChild(i).gameObject);
		}
		
		// Index order follows name string comparison, not hierarchy order.
		bars.Sort(delegate(GameObject obj1, GameObject obj2) { return obj1.name.CompareTo(obj2.name); });
		
		_bars = new List<UISprite>();
		foreach(GameObject bar in bars) 
		{ 
			_bars.Add(bar.GetComponentInChildren<UISprite>());
		}
		
		UpdateValue();
	}
	
	//------------------------------------------------------------
	// Update is called once per frame
	private void Update() {

		if(WantedValue != _currentValue) {
			// Frame-rate independent easing: each second closes 99% of the gap. With a 0.5 s
			// frame, 1 - 0.01^0.5 = 0.9, so 90% of the gap closes.
			_currentValue += (WantedValue - _currentValue) * (1.0f - Mathf.Pow(0.01f, Time.deltaTime));

			UpdateValue();
		}
	}

	private void UpdateValue()
	{
		for(int i = 0; i < _bars.Count; ++i) {
			// Bar i is lit once the value reaches i, so a value of 2.4 lights bars 0, 1 and 2.
			if(i <= _currentValue)
			{
				// Gradient position: first bar gets the start color, last bar the end color.
				float multiplier = (float)i / ((float)(_bars.Count - 1));
                _bars[i].color = new Color(BarsEndColor.r * multiplier + BarsStartColor.r * (1 - multiplier), BarsEndColor.g * multiplier + BarsStartColor.g * (1 - multiplier), BarsEndColor.b * multiplier + BarsStartColor.b * (1 - multiplier), BarsEndColor.a * multiplier + BarsStartColor.a * (1 - multiplier));
			}
			else
			{
				_bars[i].color = Color.black;
			}
		}
	}
}
