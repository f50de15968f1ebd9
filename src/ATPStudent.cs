/*
 * Student character. It remembers its spawn pose, the material of the renderer under Model and its
 * catch particle systems. While it is neither caught nor the librarian's CharacterToThrowOut,
 * Update pulses the material's brightness; otherwise the brightness stays full. Reset restores the
 * pose, stops the particles and the pulse, and resets the control.
 */
using UnityEngine;

public class ATPStudent : ATPCharacter
{
	public ATPStudentControl Control;
	public InputControl Input;
	public GameObject Model;

	private ATPGameManager _gameManager;
    private Quaternion _originalRotation;
    private Vector3 _originalStartPosition;
    private float _FlashingPhase;
    private Material _flashingMaterial;

    private ParticleSystem[] _catchedParticleSystems;
    /// <summary>
    /// Played by the human controller when the player taps, and stopped on Reset.
    /// </summary>
    public ParticleSystem[] CatchedParticleSystems { get { return _catchedParticleSystems; } }

    protected override void Awake()
    {
        base.Awake();
        _originalRotation = transform.localRotation;
        _originalStartPosition = transform.position;
        _flashingMaterial = Model.GetComponentInChildren<Renderer>().material;
        _catchedParticleSystems = CachedGameObject.GetComponentsInChildren<ParticleSystem>();
    }

    protected void Update()
    {
        if (GameFlowManager.IsPaused())
            return;

        float colorFactor = 1;
        if (CatchedBy == null && GameManager.Librarian.CharacterToThrowOut != this)
        {
            // Grows per frame by 4·fixedDeltaTime. It is not cleared when flashing stops, so
            // flashing resumes mid-cycle.
            _FlashingPhase += Time.fixedDeltaTime * 4f;
            // Ranges from 0.7 to 1.0, with one full cycle each time the phase grows by 2.
            colorFactor = Mathf.Sin(_FlashingPhase * Mathf.PI) * 0.15f + 0.85f;
        }

        _flashingMaterial.color = new Color(colorFactor, colorFactor, colorFactor);
    }

    public ATPGameManager GameManager { get { return _gameManager; } set { _gameManager = value; } }

    public Vector3 OriginalStartPosition { get { return _originalStartPosition; } }

    public override void Reset()
    {
        base.Reset();

        transform.position = _originalStartPosition;
        transform.localRotation = _originalRotation;
        rigidbody.velocity = Vector3.zero;

        foreach (ParticleSystem particleSystem in _catchedParticleSystems)
            particleSystem.Stop();

        _FlashingPhase = 0f;

        Control.Reset();
    }
};
