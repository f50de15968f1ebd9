/*
 * On Awake, when the component is enabled and the quality level is below MinimumQuality, the
 * object is deactivated based on a modulo test of a counter shared by all instances.
 */
using UnityEngine;

public class Deactivator : MonoBehaviour
{
	public int MinimumQuality = 1;

	private int _numerator = 5;
	private int _denominator = 5;

    private static int sCounter = 0;

	void Awake()
	{
		if(!enabled)
		{
			return;
		}
		if(QualitySettings.GetQualityLevel() < MinimumQuality)
		{
            if ((++sCounter % _denominator) <= _numerator)
		        gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
	}
}
