/// <summary>
/// Names used in bundle tags; a resolution tag is width, delimiter, height, as in "1136x640".
/// </summary>
public class BundleTags
{
	public const string kResolutionDelimiter = "x";

	public enum iDeviceGeneration
	{
		Unknown
	}
}
