/*
 * Makes a light flicker. Awake stores the light's starting intensity, range and spot angle. Each
 * time the GameTimer fires, ComputeNextLightConfig picks a random target within plus or minus the
 * Delta values of those starting values. Update then lerps from the light's values at that moment
 * toward the target by the timer's ratio. An optional particle system's emission rate moves the
 * same way, its offset scaled from the intensity's.
 */
using UnityEngine;

[System.Serializable]
public class LightInfo
{
	[SerializeField]
	private float mf_Intensity;

	[SerializeField]
	private float mf_Range = 5f;

	[SerializeField]
	private float mf_SpotAngle;

	public float Intensity
	{
		get
		{
			return mf_Intensity;
		}
		set
		{
			mf_Intensity = Mathf.Max(value, 0f);
		}
	}

	public float Range
	{
		get
		{
			return mf_Range;
		}
		set
		{
			mf_Range = Mathf.Max(value, 0f);
		}
	}

	public float SpotAngle
	{
		get
		{
			return mf_SpotAngle;
		}
		set
		{
			mf_SpotAngle = Mathf.Max(value, 0f);
		}
	}

	/// <summary>
	/// Both constructors assign the fields directly, so unlike the setters they do not clamp
	/// negative values to 0.
	/// </summary>
	public LightInfo(float intensity, float range, float spotAngle)
	{
		mf_Intensity = intensity;
		mf_Range = range;
		mf_SpotAngle = spotAngle;
	}

	public LightInfo(Light light)
	{
		mf_Intensity = light.intensity;
		mf_Range = light.range;
		mf_SpotAngle = light.spotAngle;
	}
}
public class FireLightAnimation : MonoBehaviour
{
	[SerializeField]
	private Light mo_Light;

	/// <summary>
	/// Half-width of each random range, set in the Inspector.
	/// </summary>
	[SerializeField]
	private LightInfo mo_LightInfo_Delta;

	/// <summary>
	/// Light values at the start of the current blend, taken again for each new target so the
	/// change carries on from where the light is.
	/// </summary>
	private LightInfo mo_LightInfo_StartAnim;

	private LightInfo mo_LightInfo_Target;

	private LightInfo mo_LightInfo_Init;

	[SerializeField]
	private ParticleSystem mo_ParticuleSystem;

	[SerializeField]
	private float mf_ParticuleRate_Delta;

	private float mf_ParticuleRate_Init;

	private float mf_ParticuleRate_Target;

	private float mf_ParticuleRate_StartAnim;

	[SerializeField]
	private GameTimer mo_ConfigTime = new GameTimer(1f, true);

	public void Awake()
	{
		mo_LightInfo_Init = new LightInfo(mo_Light);
		mo_LightInfo_StartAnim = new LightInfo(mo_Light);
		mo_LightInfo_Target = new LightInfo(mo_Light);
		// The particle system is optional. The bool test is Unity's check that the object still
		// exists.
		if (mo_ParticuleSystem)
		{
			mf_ParticuleRate_Init = mo_ParticuleSystem.emissionRate;
		}
	}

	public void ComputeNextLightConfig()
	{
		float intensityOffset = Random.Range(0f - mo_LightInfo_Delta.Intensity, mo_LightInfo_Delta.Intensity);
		// A negative sum is clamped to 0 by the setter, so when Delta.Intensity exceeds the
		// initial intensity the light can sit at 0.
		mo_LightInfo_Target.Intensity = mo_LightInfo_Init.Intensity + intensityOffset;
		mo_LightInfo_Target.Range = mo_LightInfo_Init.Range + Random.Range(0f - mo_LightInfo_Delta.Range, mo_LightInfo_Delta.Range);
		mo_LightInfo_Target.SpotAngle = mo_LightInfo_Init.SpotAngle + Random.Range(0f - mo_LightInfo_Delta.SpotAngle, mo_LightInfo_Delta.SpotAngle);
		mo_LightInfo_StartAnim = new LightInfo(mo_Light);
		float intensityOffsetRatio = 0f;
		if (mo_LightInfo_Delta.Intensity != 0f)
		{
			// The ratio lies in -1..1. With Delta 0.5 and offset -0.25 it is -0.5, so an initial
			// rate of 20 and a rate delta of 10 give a particle target of 15.
			intensityOffsetRatio = intensityOffset / mo_LightInfo_Delta.Intensity;
		}
		if (mo_ParticuleSystem)
		{
			mf_ParticuleRate_StartAnim = mo_ParticuleSystem.emissionRate;
		}
		mf_ParticuleRate_Target = mf_ParticuleRate_Init + intensityOffsetRatio * mf_ParticuleRate_Delta;
	}

	public void Update()
	{
		if (mo_ConfigTime.UpdateTimer(Time.deltaTime))
		{
			ComputeNextLightConfig();
		}
		float currentRatio = mo_ConfigTime.GetCurrentRatio();
		mo_Light.intensity = Mathf.Lerp(mo_LightInfo_StartAnim.Intensity, mo_LightInfo_Target.Intensity, currentRatio);
		mo_Light.range = Mathf.Lerp(mo_LightInfo_StartAnim.Range, mo_LightInfo_Target.Range, currentRatio);
		mo_Light.spotAngle = Mathf.Lerp(mo_LightInfo_StartAnim.SpotAngle, mo_LightInfo_Target.SpotAngle, currentRatio);
		if (mo_ParticuleSystem)
		{
			mo_ParticuleSystem.emissionRate = Mathf.Lerp(mf_ParticuleRate_StartAnim, mf_ParticuleRate_Target, currentRatio);
		}
	}
}
