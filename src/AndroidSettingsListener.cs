/// <summary>
/// Parses the incoming string with Convert.ToBoolean and raises the static event only when a
/// handler is subscribed.
/// </summary>
public class AndroidSettingsListener : UnityEngine.MonoBehaviour
{
    public static event System.Action<bool> OnStatusBarVisibilityChanged;  

	public void StatusBarVisibilityChanged(string data)
	{
        if (OnStatusBarVisibilityChanged != null)
        {
            OnStatusBarVisibilityChanged(System.Convert.ToBoolean(data));
        }
	}
}
