// Stand-in for the Unity engine (outside code): Time on a simulated clock (1/30 s of unscaled time per frame).
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameLength = 1f / 30f;
		internal const double StartRealtime = 0.1;
		internal static double t, ft, rt = StartRealtime;
		internal static float dt, scale = 1f, fdt = 0.02f;
		internal static int frames;
		static bool inFixed;

		public static float time => (float)(inFixed ? ft : t);
		public static float fixedTime => (float)ft;
		public static float deltaTime => inFixed ? fdt : dt;
		public static float fixedDeltaTime => fdt;
		public static float timeScale { get => scale; set => scale = value; }
		public static float realtimeSinceStartup => (float)rt;
		public static int frameCount => frames;

		internal static void Reset()
		{
			t = ft = 0; rt = StartRealtime; dt = 0; scale = 1f; fdt = 0.02f; frames = 0; inFixed = false;
		}

		internal static void BeginFrame()
		{
			frames++;
			rt += FrameLength;
			dt = FrameLength * scale;
			t += dt;
		}

		// One FixedUpdate per fixedDeltaTime of accumulated scaled time.
		internal static bool BeginFixedStep()
		{
			if (scale <= 0f || fdt <= 0f || ft + fdt > t + 1e-6) return false;
			ft += fdt;
			inFixed = true;
			return true;
		}
		internal static void EndFixedStep() => inFixed = false;
	}
}
