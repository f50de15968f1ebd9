// Stand-in for NGUI 2 (outside code): Localization, with no language loaded, so each key reads as itself.
public class Localization
{
	static readonly Localization mInstance = new Localization();

	public static Localization instance { get { return mInstance; } }

	public string Get(string key)
	{
		return key;
	}
}
