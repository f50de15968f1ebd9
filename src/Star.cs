/*
 * Shows a 0 to 1 progression on a slider, swapping to a filled sprite once it reaches 1; objects
 * are only toggled when crossing that boundary or on the first call.
 */
using UnityEngine;


public class Star : MonoBehaviour {

	[SerializeField]
	private UISlider _slider = null;
	public UISlider Slider
	{
		get { return _slider; }
	}

	[SerializeField]
	private GameObject _filledSprite = null;
	public GameObject FilledSprite
	{
		get { return _filledSprite; }
	}

	private float _shownProgression = 0.0f;
	private bool _initialized = false;


	protected virtual void Awake()
	{
		Slider.sliderValue = _shownProgression;
	}


	public void SetProgression(float progression)
	{
		progression = Mathf.Clamp(progression, 0.0f, 1.0f);
		// After the first call, an unchanged value does nothing.
		if(!_initialized || _shownProgression != progression)
		{
			if(progression < 1.0f)
			{
				// The slider is re-enabled only on the first call or when coming down from full.
				if(!_initialized || _shownProgression == 1.0f)
				{
					Slider.gameObject.SetActive(true);
					FilledSprite.SetActive(false);
				}
				Slider.sliderValue = progression;
			}
			else
			{
                if (!_initialized || _shownProgression < 1.0f)
				{
					Slider.gameObject.SetActive(false);
					FilledSprite.SetActive(true);
				}
			}
			_shownProgression = progression;
			_initialized = true;
		}
	}
}
