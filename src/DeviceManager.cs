using UnityEngine;

public class DeviceManager : ManagerSingleton<DeviceManager>
{
    /// <summary>
    /// Dots per inch.
    /// </summary>
    private float _dpi = 0;

    /// <summary>
    /// 1 / dpi. Used for conversion.
    /// </summary>
    private float _dpiInverse = 0;

    public float Dpi
    {
        get
        {
            return this._dpi;
        }
        set
        {
            this._dpi = value;
            this._dpiInverse = 1.0f / value;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Screen.dpi is 0 when the platform cannot report it. Falling back to a fixed value keeps
        // _dpiInverse finite.
        if (Screen.dpi != 0)
        {
            this._dpi = Screen.dpi;
        }
        // Iosched 2014 presentation specified 130dpi for iPads
        else
        {
            this._dpi = 130;
        }

        this._dpiInverse = 1.0f / this._dpi;
    }

    // Use this for initialization
    protected virtual void Start()
    {
    }

    public float GetInches(float pixels)
    {
        return pixels * this._dpiInverse;
    }

    /// <summary>
    /// Inches times 2.54 gives centimetres. For example, 260 px at 130 dpi is 2 in, which is 5.08
    /// cm.
    /// </summary>
    public float GetCentimeters(float pixels)
    {
        return pixels * this._dpiInverse * 2.54f;
    }

    protected virtual void OnDestroy()
    {
    }
}
