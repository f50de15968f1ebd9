/*
 * Mirrors a slider's on/off state on a localized caption, label colours and two sprites,
 * refreshing them whenever the slider's value changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SliderOnOff : MonoBehaviour {

    [SerializeField]
    private SellariaLocalize _locOnOff;

    [SerializeField]
    private string _keyOn;

    [SerializeField]
    private string _keyOff;

    [SerializeField]
    private UISprite _spriteOn;

    [SerializeField]
    private UISprite _spriteOff;

    [SerializeField]
    private List<UILabel> _labelsChangeColor;

    [SerializeField]
    private Color _colorOn;

    [SerializeField]
    private Color _colorOff;

    [SerializeField]
    private float _offsetText;

    [SerializeField]
    private UISlider _slider;

    [SerializeField]
    private bool _invert;

    private void Awake()
    {
        DebugTools.Assert(_locOnOff != null, string.Format("_locOnOff is null", DebugTools.GetHierarchy(gameObject)));

        // Subscribed once; ValueChanged reads _slider.sliderValue rather than its argument.
        _slider.onValueChange += ValueChanged;
    }

	// Use this for initialization
	void Start () 
    {
	
	}

    private void ValueChanged (float value) 
    {
        // Without the caption, nothing else is updated either, including colours and sprites.
        if (!_locOnOff)
        {
            return;
        }

        // Only exactly 1 counts as on; e.g. 0.99 shows the off state.
        bool isOn = _slider.sliderValue == 1;
        _locOnOff.Key = isOn? _keyOn : _keyOff;

        // With offset 20 and no invert, on places the caption at +20 along the slider's axis and
        // off at -20; _invert swaps the signs, and the other axis is left unchanged.
        float finalGapPosition = _invert ? - _offsetText : _offsetText;
        Vector3 posLoc = _locOnOff.transform.localPosition;

        if (_slider.direction == UISlider.Direction.Horizontal)
        {
            posLoc.x = _slider.sliderValue == 1 ? finalGapPosition : -finalGapPosition;
        }
        else
        {
            posLoc.y = _slider.sliderValue == 1 ? finalGapPosition : -finalGapPosition;
        }

        _locOnOff.transform.localPosition = posLoc;

        foreach (UILabel label in _labelsChangeColor)
        {
            label.color = isOn ? _colorOn : _colorOff;
        }

        _spriteOn.gameObject.SetActive(isOn);
        _spriteOff.gameObject.SetActive(!isOn);
    }
}
