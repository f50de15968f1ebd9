/*
 * Runs a track challenge split into three zones, Big, Medium and Small path, each lasting a set
 * number of spawned track blocks. Start prepares the TrackGenerator, builds the character from its
 * controller, control and selected-character prefabs, and places it on the start lane at the
 * starting block. On each unpaused frame, Update spawns a block once the character has reached the
 * block at pi_MCStartPathIndex or beyond, counts blocks down, switches the generator's environment
 * when the zone changes, and ends the game as won after the last zone. Falling to y -2 or below
 * ends it as lost.
 */
using UnityEngine;


/// <summary>
/// Class that handles the flow of the game.
/// </summary>
public class ToxicityChallengeGameManager : GameManager
{
	#region public enums
	/// <summary>
	/// An enum to refer to the different zone states.
	/// </summary>
    public enum eZone
    {
        ke_BigPath = 0,

        ke_MediumPath,

        ke_SmallPath,

        /// <summary>
        /// Both the number of zones and the end marker that Update compares against after a zone
        /// ends.
        /// </summary>
        ke_Count
    }
	#endregion // public enums

    #region fields
    [SerializeField]
	private ToxicityChallengeMC[] mto_MCPrefabs = null;
    private ToxicityChallengeMCControl mo_MCControl = null;
    [SerializeField]
    private ToxicityChallengeMCControl mo_MCControlPrefab = null;
    [SerializeField]
    private ToxicityChallengeMCController mo_MCControllerPrefab = null;
    [SerializeField]
    private ToxicityChallengeCamera mo_ToxicityChallengeCamera = null;

    [SerializeField]
	private ToxicityChallenge_HUD mo_HUD = null;

    /// <summary>
    /// Index into the generator's PathElementsObjects that serves as the character's starting block
    /// and as the threshold in MustSpawnNextBlock.
    /// </summary>
    [SerializeField]
	private int mi_MCStartPathIndex = 4;
    private int mi_NumBlocksToTravel;

    /// <summary>
    /// One count per zone in eZone order, so at least three entries are needed; each must be
    /// positive, because Update changes zone only when the count reaches exactly 0.
    /// </summary>
    [SerializeField]
    private int[] _numBlocksToTravelPerZone = new int[]{ 10 , 10 , 10 };

    [SerializeField]
    private ToxicityChallengeMCController.eLanes me_MCStartLane;
    #endregion // fields

    #region variables
	/// <summary>
	/// Counts only unpaused time, since Update returns before adding to it while paused.
	/// </summary>
	private float mf_ElapsedTime = 0.0f;
    private eZone me_CurrentZone = eZone.ke_BigPath;
    #endregion // variables

    /// <summary>
    /// Indexed by eZone value; ke_Count or any value past SmallPath throws
    /// IndexOutOfRangeException.
    /// </summary>
    private static PathEnvironment_Toxicity[] mte_ZoneToEnvironment = new PathEnvironment_Toxicity[]{ PathEnvironment_Toxicity.BigPath , PathEnvironment_Toxicity.MediumPath , PathEnvironment_Toxicity.SmallPath };
	public static PathEnvironment_Toxicity ZoneToPathEnvironment( eZone ae_Zone )
	{
		return mte_ZoneToEnvironment[(int)ae_Zone];
	}
		
	#region MonoBehaviour Functions (partial)
	protected override void Awake()
    {
		base.Awake();
        // Starts in the first zone, with its block count taken from _numBlocksToTravelPerZone[0].
        me_CurrentZone = eZone.ke_BigPath;
        mi_NumBlocksToTravel = _numBlocksToTravelPerZone[(int)pe_CurrentZone];
    }

    protected void Start()
    {
        // Level setup runs before GetStartingBlockMC, which reads the generator's
        // PathElementsObjects.
        ManagerSingleton<TrackGenerator>.Instance.PreloadLevel(false);
        ManagerSingleton<TrackGenerator>.Instance.InitLevel((int)ZoneToPathEnvironment(pe_CurrentZone));

        //Spawn the mc controller object and attach it to the mc controller.

        // Instantiate the controller.
        ToxicityChallengeMCController mc_Controller = Instantiate(po_MCControllerPrefab) as ToxicityChallengeMCController;

        // Instantiate the control.
        mo_MCControl = Instantiate( po_MCControlPrefab ) as ToxicityChallengeMCControl;
        
        // Instantiate the character.
        ToxicityChallengeMC ControlledObject = Instantiate( pto_MCPrefabs[(int)GameManager.SelectedCharacter] ) as ToxicityChallengeMC;

      
        // Hook everything up.
        mc_Controller.AttachToControl( mo_MCControl );
        mo_MCControl.AttachToControlledObject( ControlledObject );

        // The camera follows the animator's transform and also keeps a reference to the character
        // itself.
        po_ToxicityChallengeCamera.Target = ControlledObject.po_Animator.transform;
        po_ToxicityChallengeCamera.MC = ControlledObject;

        SplineType splineStart = ToxicityChallengeMCController.GetSplineFromLane(me_MCStartLane);

        mo_MCControl.pe_CurrentLane = me_MCStartLane;
        mo_MCControl.pe_TargetLane = me_MCStartLane;

        // Puts the character on the start lane's spline inside the starting block, then moves it
        // to that spline's first position and turns it to the path's in-forward rotation.
        mo_MCControl.ControlledObject.po_SplineFollowerData.Init(splineStart, GetStartingBlockMC(),0);

        Vector3 nextPosition = mo_MCControl.ControlledObject.po_SplineFollowerData.GetNextPosition(0f);
        mo_MCControl.ControlledObject.SetPosition_XZ(nextPosition);

        mo_MCControl.ControlledObject.SetRotation(mo_MCControl.ControlledObject.po_SplineFollowerData.GetPath().GetInForwardRotationQuaternion());
    }
	#endregion

    #region getters and setters
    public ToxicityChallengeMC[] pto_MCPrefabs
    {
		get {
			return mto_MCPrefabs;
		}
        set
        {
			mto_MCPrefabs = value;
		}
    }

    public ToxicityChallengeMCControl po_MCControlPrefab
    {
        get { return mo_MCControlPrefab; }
    }

    public ToxicityChallengeMCController po_MCControllerPrefab
    {
        get { return mo_MCControllerPrefab; }
    }

    public ToxicityChallengeCamera po_ToxicityChallengeCamera
    {
        get { return mo_ToxicityChallengeCamera; }
    }

    public ToxicityChallenge_HUD po_HUD
    {
        get
        {
            return mo_HUD;
        }
        set
        {
            mo_HUD = value;
        }
    }

    public int pi_MCStartPathIndex
    {
        get
        {
            return mi_MCStartPathIndex;
        }

        set
        {
            mi_MCStartPathIndex = value;
        }
    }

    public int pi_NumBlocksToTravel
    {
        get
        {
            return mi_NumBlocksToTravel;
        }
        set
        {
            mi_NumBlocksToTravel = value;
        }
    }

    public ToxicityChallengeMCController.eLanes pe_MCStartLane
    {
        get
        {
            return me_MCStartLane;
        }
        set
        {
            me_MCStartLane = value;
        }
    }

    private eZone pe_CurrentZone
    {
        get
        {
            return me_CurrentZone;
        }
        set
        {
            me_CurrentZone = value;
        }
    }
    #endregion // getters and setters


    #region Update
    protected override void Update()
    {
        // Pause handler.
        if (GameFlowManager.IsPaused())
            return;

        // Because of the early return, base.Update also runs only while the game is not paused.
        base.Update();

        mf_ElapsedTime += Time.deltaTime;
               
        // Update Next Spline
        if (MustSpawnNextBlock(mo_MCControl.ControlledObject.po_SplineFollowerData)) 
        {
            // Spawn block.
           ManagerSingleton<TrackGenerator>.Instance.SpawnNextElement(MustDeleteFirstBlock());

            // Decrease the number of ground blocks to travel.
            pi_NumBlocksToTravel--;

            // Update zone if we traversed all blocks of the current zone.
            if (pi_NumBlocksToTravel == 0)
            {
                // Incrementing the enum steps from Big to Medium to Small, and after Small it
                // equals ke_Count; with the default counts of 10, 10 and 10, the 30th spawned
                // block ends the game as won.
                pe_CurrentZone++;
                if (pe_CurrentZone < eZone.ke_Count)
                {
                    // Setup blocks for next zone.
                    mi_NumBlocksToTravel = _numBlocksToTravelPerZone[(int)pe_CurrentZone];
                    ManagerSingleton<TrackGenerator>.Instance.WantedEnvironment = (int)ZoneToPathEnvironment(pe_CurrentZone);
                }
                else 
                {
                    EndGame(true);
                }
            }
        }

        // Update HUD
        if( po_HUD != null )
		{
			// The HUD receives the unpaused elapsed time and the blocks left in the current zone
			// on every unpaused frame.
			po_HUD.GameTimer = mf_ElapsedTime;
			po_HUD.pi_TilesLeft = pi_NumBlocksToTravel;
		}  


        // Check if we force endgame.
        if (mo_MCControl.ControlledObject.GetPosition().y <= -2)
        {
            // Checked on every unpaused frame, whatever the zone progress.
            EndGame(false);
        }
    }
    #endregion

    #region Other Functions
    /// <summary>
    /// Returns the block at pi_MCStartPathIndex; the generator's list must hold more elements than
    /// that index, or the lookup fails.
    /// </summary>
    public PathComponent GetStartingBlockMC()
    {
        return ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[pi_MCStartPathIndex];
    }

    /// <summary>
    /// Finds the index of the character's current block in PathElementsObjects and returns true
    /// once it is at or past pi_MCStartPathIndex: with the default of 4, block 2 gives false and
    /// block 4 or 5 gives true. A null path returns false, and a path not found in the list returns
    /// true.
    /// </summary>
    public bool MustSpawnNextBlock(SplineFollowerData SplineFollowerData)
    {
        if (SplineFollowerData.IsPath(null) == true)
        {
            Debug.Log("Invalid Path Component");
            return false;
        }

        int PathIndex = 0;
        
        foreach (PathComponent pathComponent in ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects) 
        {
            if (SplineFollowerData.IsPath(pathComponent)) 
            {
                if (PathIndex >= pi_MCStartPathIndex)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            ++PathIndex;
        }

        return true;
    }

    /// <summary>
    /// Always true, so every spawn in Update asks the generator to delete its first block.
    /// </summary>
    public bool MustDeleteFirstBlock()
    {
        return true;
    }
    #endregion
}
