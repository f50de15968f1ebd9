using UnityEngine;

public class FPS : MonoBehaviour    
{
	private TextMesh FPSText;	    

	private string fpsText = string.Empty;
	public bool showFPS = true;
	public float updateInterval = 0.5F;
	public float FPSCap;

	private float accum; // FPS accumulated over the interval
	private int frames; // Frames drawn over the interval
	private float timeleft; // Left time for current interval

	void Awake()
	{

	}

	// Use this for initialization
	void Start () 
	{
		timeleft = updateInterval;
		FPSText = this.GetComponent<TextMesh>();
		DebugTools.Assert(FPSText != null, string.Format("{0} FPS has no text mesh\n", this.gameObject.name));
	}

	// Update is called once per frame
	void Update () 
	{
		if (!showFPS) return;

		timeleft -= Time.deltaTime;

		// Time.timeScale/Time.deltaTime is the rate for one frame, so fps is the average of those
		// rates over the interval. A timeScale of zero makes every sample zero.
		accum += (Time.timeScale/Time.deltaTime);
		++frames;

		// Interval ended - update GUI text and start new interval
		if (timeleft <= 0.0)
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			fpsText = string.Format("{0:F2} FPS",fps);
			Color theColor;
			// Colour bands: above 25 green, above 10 yellow, otherwise red.
			if(fps > 25f)
				theColor = Color.green;
			else if(fps > 10.0f)
				theColor = Color.yellow;
			else
				theColor = Color.red;

			if (FPSText != null)
			{
				FPSText.text = fpsText;
				// Changing the material's colour through renderer.material makes a copy of the
				// material for this renderer.
				FPSText.renderer.material.color = theColor;
			}
			
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
