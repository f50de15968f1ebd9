/*
 * This is the base for pickups that swap child objects on collect and show or hide themselves as
 * the main character's state changes. Awake gathers renderers and colliders, hooks Reinit into a
 * sibling Spawnable's reinit callbacks, resets the collected state, and drops renderers that
 * belong to the objects shown on collect. Each late frame, unless the game is paused, it compares
 * ShouldBeActive with the previous result. Only on a change does it enable or disable every
 * gathered renderer and collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class Collectable : Sellaria_GameObject
{
    [SerializeField]
    private GameObject[] _objectsToDeactivateOnCollect; public GameObject[] ObjectsToDeactivateOnCollect { get { return _objectsToDeactivateOnCollect; } }

    [SerializeField]
    private GameObject[] _objectsToActivateOnCollect; public GameObject[] ObjectsToActivateOnCollect { get { return _objectsToActivateOnCollect; } }

    [SerializeField]
    private List<Renderer> _renderers; public List<Renderer> CachedRenderers { get { return _renderers; } protected set { _renderers = value; } }

    /// <summary>
    /// This starts true, so the first frame where ShouldBeActive is false triggers a hide.
    /// </summary>
    private bool _wasActive = true; public bool WasActive { get { return _wasActive; } protected set { _wasActive = value; } }

    [SerializeField]
    private List<Collider> _colliders; public List<Collider> CachedColliders { get { return _colliders; } protected set { _colliders = value; } }

    /// <summary>
    /// This is static and shared by every collectable; while it is null, the base rule keeps them
    /// all hidden.
    /// </summary>
    public static ChaseBelnonoMCControl sMainCharacter;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        // This adds to whatever the serialized lists already hold, so those lists must be non-null
        // when Awake runs.
        _renderers.AddRange(gameObject.GetComponentsInChildren<Renderer>());
        _renderers.AddRange(gameObject.GetComponents<Renderer>());

        _colliders.AddRange(gameObject.GetComponentsInChildren<Collider>());
        _colliders.AddRange(gameObject.GetComponents<Collider>());

        Spawnable spawnable = this.GetComponent<Spawnable>();
        if (spawnable != null)
        {
            spawnable.ReinitCallbacks += Reinit;
        }
        // Reinit runs here so the collect objects start uncollected; overrides such as a
        // subclass's Reinit run as well.
        Reinit();

        // Renderers under the objects shown on collect are removed so activity changes never
        // toggle them; only SetCollected controls those objects.
        List<Renderer> rendererToIgnoreInActivityTest = new List<Renderer>();
        foreach (GameObject o in ObjectsToActivateOnCollect)
        {
            rendererToIgnoreInActivityTest.AddRange(o.GetComponentsInChildren<Renderer>());
            rendererToIgnoreInActivityTest.AddRange(o.GetComponents<Renderer>());
        }

        Renderer rendererToIgnore;
        foreach (Renderer o in rendererToIgnoreInActivityTest)
        {
            rendererToIgnore = o;
            if (_renderers.Exists(p => p == rendererToIgnore))
            {
                _renderers.Remove(rendererToIgnore);
            }
        }

    }

    public virtual void Reinit()
    {
        SetCollected(false);
    }

    // Update is called once per frame
    protected virtual void LateUpdate()
    {
        if (GameFlowManager.IsPaused())
        {
            return;
        }
        bool isActive = ShouldBeActive();
        if (isActive != WasActive)
        {
            RefreshActiveState(isActive); // isActive is the new state
        }
        WasActive = isActive;
    }

    public virtual bool ShouldBeActive()
    {
        return (sMainCharacter != null) && !sMainCharacter.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono) && !sMainCharacter.IsAnyPowerupActive();
    }

    //--------------------------------
    public virtual void Collect()
    {
        SetCollected(true);
    }

    //---------------------------------------
    private void SetCollected(bool collected)
    {
        // When collected is true, the deactivate list is hidden and the activate list is shown;
        // false does the reverse.
        foreach (GameObject gameObject in ObjectsToDeactivateOnCollect)
        {
            gameObject.SetActive(!collected);
        }
        foreach (GameObject gameObject in ObjectsToActivateOnCollect)
        {
            gameObject.SetActive(collected);
        }
    }

    protected virtual void RefreshActiveState(bool isActive)
    {
        foreach (Renderer renderer in CachedRenderers)
        {
            renderer.enabled = isActive;
        }

        foreach (Collider collider in CachedColliders)
        {
            collider.enabled = isActive;
        }
    }
}
