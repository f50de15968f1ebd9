/// <summary>
/// Adapts one mouse button to the TouchInfo interface, reading release, presence and position from
/// Unity's mouse input.
/// </summary>
public class MouseTouch : TouchInfo
{
	private int mi_ButtonId;
	
	public MouseTouch(int ai_ButtonId)
	{
		mi_ButtonId = ai_ButtonId;
	}
	
	protected override bool Released()
	{
		return UnityEngine.Input.GetMouseButtonUp(mi_ButtonId);
	}
	
	protected override bool Disappeared()
	{
		return !MouseTouchExists(mi_ButtonId);
	}
	
	protected override UnityEngine.Vector2 Position()
	{
		return UnityEngine.Input.mousePosition;
	}
	
	public override int GetId()
	{
		// Negates the button index, so button 1 gives -1.
		return -mi_ButtonId;
	}
	
	public bool MouseTouchExists(int ai_ButtonId)
	{
		// True on the press frame, while held, and on the release frame, so Disappeared becomes
		// true on the frame after release.
		return
			UnityEngine.Input.GetMouseButton(ai_ButtonId) ||
			UnityEngine.Input.GetMouseButtonUp(ai_ButtonId) ||
			UnityEngine.Input.GetMouseButtonDown(ai_ButtonId);
	}
}
