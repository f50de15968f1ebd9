/*
 * Starts at the middle quality level: with six levels, (6 - 1) / 2 = 2.
 */
using UnityEngine;

public class ChangeQualitySettings : MonoBehaviour
{
	private void Start()
	{
		QualitySettings.SetQualityLevel((QualitySettings.names.Length - 1) / 2);
	}

	private void Update()
	{
	}
}
