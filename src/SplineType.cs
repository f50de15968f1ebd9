/*
 * Bit flags that tag splines by what follows them: main character, target, dynamic objects, six
 * challenge lanes and the camera; eInvalid is zero.
 */
using UnityEngine;

public enum SplineType
{
	eInvalid = 0,
	eMainCharacter = 1<<0,
	eTarget = 1<<1,
	eDynamicObject = 1<<2,
    eToxicityChallengeLane_01 = 1<<3,
    eToxicityChallengeLane_02 = 1<<4,
    eToxicityChallengeLane_03 = 1<<5,
    eToxicityChallengeLane_04 = 1<<6,
    eToxicityChallengeLane_05 = 1<<7,
    eToxicityChallengeLane_06 = 1<<8,
    eCameraSpline = 1 << 9,

	/// <summary>
	/// A sum of ten distinct single bits, so it equals their bitwise OR, 0x3FF.
	/// </summary>
	eTypeAll = eMainCharacter + eTarget + eDynamicObject + eToxicityChallengeLane_01+
	eToxicityChallengeLane_02+eToxicityChallengeLane_03+eToxicityChallengeLane_04+eToxicityChallengeLane_05+eToxicityChallengeLane_06+eCameraSpline
}
