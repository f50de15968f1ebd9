/// <summary>
/// Fades the loading screen's child mesh material by driving its alpha from the base class's
/// transition progress. Each transition hook sets m_alpha, and Update copies it into the material
/// colour every frame.
/// </summary>
public class FadingLoadingScreen : LoadingScreen
{
	UnityEngine.Material mo_material;
	float m_alpha = 1f;
	
	protected override void Awake()
	{
		base.Awake();
		// The material is taken from the first MeshRenderer found among this object and its
		// children.
		mo_material = GetComponentInChildren<UnityEngine.MeshRenderer>().material;
	}

	protected override void Start()
	{
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void Update()
	{
		base.Update();
		
		// Set alpha
		if (mo_material != null)
		{
			// Color is a struct, so it is copied, changed and assigned back.
			UnityEngine.Color color = mo_material.color;
			color.a = m_alpha;
			mo_material.color = color;
		}
	}
	
	protected override void StartTransitionIn()
	{
		base.StartTransitionIn();
		// Starts fully transparent so the fade-in ramps up from zero.
		m_alpha = 0f;
	}
	
	protected override bool UpdateTransitionIn()
	{
		bool lb_res = base.UpdateTransitionIn();
		
		// The alpha follows the progress, so 0.25 gives alpha 0.25.
		m_alpha = GetTransitionPercent() * 1f;
		
		return lb_res;
	}
	
	protected override void UpdateLoadingAnimation()
	{
		base.UpdateLoadingAnimation();
	}
	
	protected override void StartTransitionOut()
	{
		base.StartTransitionOut();
		
		m_alpha = 1f;
	}
	
	protected override bool UpdateTransitionOut()
	{
		bool lb_res = base.UpdateTransitionOut();
		
		// The progress is inverted, so 0.25 gives alpha 0.75.
		m_alpha = 1f - GetTransitionPercent() * 1f;
		
		return lb_res;
	}
}
