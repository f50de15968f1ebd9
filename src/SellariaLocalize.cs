using UnityEngine;

/// <summary>
/// Sits beside a UILabel and sets its text from the localization key, formatted with
/// RuntimeParams when they are given. Setting Key localizes again.
/// </summary>
public class SellariaLocalize : MonoBehaviour
{
	public string key;

	protected UIWidget _widget;

	public object[] RuntimeParams { get; set; }

	public string Key
	{
		get { return key; }
		set
		{
			key = value;
			Localize();
		}
	}

	void Start()
	{
		Localize();
	}

	public virtual void Localize()
	{
		_widget = GetComponent<UIWidget>();
		string text = SellariaLocalization.Instance.GetValue(key);
		if (RuntimeParams != null)
		{
			text = string.Format(text, RuntimeParams);
		}
		((UILabel)_widget).text = text;
	}
}
