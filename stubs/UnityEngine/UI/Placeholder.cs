// Stand-in for the Unity engine (outside code): the namespace UnityEngine.UI exists (imported by the game, nothing used from it).
namespace UnityEngine.UI
{
	internal static class NamespacePlaceholder { }
}
