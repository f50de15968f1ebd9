/// <summary>
/// Contract for a service driven by start, update and pause-or-quit calls that exposes its pause
/// state.
/// </summary>
public interface IUnityService
{
    bool IsPaused { get; }

	void Update();
	void Start();
	void OnApplicationPauseOrQuit();
}
