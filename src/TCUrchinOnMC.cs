using UnityEngine;

/// <summary>
///	Urchin is the name we gave to the projectiles that can be thrown by the MC and by the
///	ennemies (which we call Hats).
/// </summary>
public class TCUrchinOnMC : TCUrchin
{
	/// <summary>
	/// The eighth poke deactivates the urchin; each poke adds 1/8 of the original scale.
	/// </summary>
	private const int ki_NumPokesToRemoveUrchin = 8;
	private const float kf_PokeAnimationTime = 0.1f;
	private const float kf_MaxScale = 2f;
	#region fields
	private int mi_NumPokes = 0;
	[SerializeField]
	private ParticleGroup mo_ParticleToSpawnOnDestroy = null;
	#endregion // fields

	#region variables
	private Timer mo_PokeTimer = null;
	private Vector3 mv3_OriginalLocalScale = Vector3.zero;
	#endregion // variables




	#region MonoBehaviour functions (partial)
	protected override void Awake()
	{
		base.Awake();
		mo_PokeTimer = new Timer(kf_PokeAnimationTime);
		// Captured before Reset, which sets the scale back to this value.
		mv3_OriginalLocalScale = transform.localScale;
        Reset();
	}

	protected virtual void Reset()
	{
		pi_NumPokes = 0;
		mo_PokeTimer.Stop();
        SetScale( pv3_OriginalLocalScale );
	}

	#endregion // MonoBehaviour functions (partial)
	

	#region getters and setters
	public int pi_NumPokes
	{
		get
		{
			return mi_NumPokes;
		}

		set
		{
			mi_NumPokes = value;
		}
	}

	 public ParticleGroup po_ParticleToSpawnOnDestroy
	{
		get
		{
			return mo_ParticleToSpawnOnDestroy;
		}
		set
		{
			mo_ParticleToSpawnOnDestroy = value;
		}
	}

	public Timer po_PokeTimer
	{
		get
		{
			return mo_PokeTimer;
		}
		set
		{
			mo_PokeTimer = value;
		}
	}

	public Vector3 pv3_OriginalLocalScale
	{
		get
		{
			return mv3_OriginalLocalScale;
		}
		set
		{
			mv3_OriginalLocalScale = value;
		}
	}
	#endregion // getters and setters

	#region Update
	protected void Update()
	{
		// Pause handler.
		if( GameFlowManager.IsPaused() )
			return;


		if (!po_PokeTimer.IsDone())
		{
			po_PokeTimer.Update(Time.deltaTime);
			// Each poke lerps the scale from 1 + (n-1)/8 to 1 + n/8 over 0.1 s; the third poke
			// grows it from 1.25x to 1.375x the original.
			float LastIncrease = 1f;
			if( pi_NumPokes > 0 )
			{
				LastIncrease = 1f * ( ( (float)pi_NumPokes -1 ) / (float)ki_NumPokesToRemoveUrchin );
			}

			float ThisIncrease = 1f * ( (float)pi_NumPokes / (float)ki_NumPokesToRemoveUrchin );

			Vector3 scale = Mathf.Lerp( 1 + LastIncrease, 1 + ThisIncrease, po_PokeTimer.GetPercentTimeElapsed()) * pv3_OriginalLocalScale;
			SetScale(scale);
		}

	}
	#endregion // Update


	#region functions

	/// <summary>
	/// Poke the urchin to increase scale. If NumPokes reaches
	/// ki_NumPokesToRemoveUrchin, the urchin is destroyed.
	/// </summary>
	/// <returns>True if the Urchin is destroyed by this poke.</returns>
	public bool Poke()
	{
		// The grow animation restarts before counting, so every poke animates on from the previous
		// step.
		po_PokeTimer.Reset();
		pi_NumPokes++;
		if( pi_NumPokes >= ki_NumPokesToRemoveUrchin )
		{
			// Destroy
			SetActive(false);
            // Reset runs after deactivating, so a reused urchin starts at zero pokes and original
            // scale; the position is untouched, so the particles spawn where it was.
            Reset();

            if (po_ParticleToSpawnOnDestroy != null)
			{
				Instantiate(po_ParticleToSpawnOnDestroy, GetPosition(), GetTransform_Rotation());
			}
			return true;
		}

		return false;
	}
	#endregion // functions

}
