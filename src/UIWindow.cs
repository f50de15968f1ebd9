/*
 * A window with four states: Closed, Opening, Opened and Closing. Open activates the GameObject
 * and marks it Opening, and Close marks it Closing. While the window is in transition, Update
 * calls UpdateTransition and then EndTransition once IsTransitionFinished is true. The base class
 * finishes on the next Update, and subclasses override these methods to animate.
 */
using UnityEngine;

public class UIWindow : MonoBehaviour {

	private WindowState _windowState = WindowState.Closed;
	protected WindowState CurrentWindowState { get { return _windowState; } }
	
	protected virtual void Start () {
		UpdateHUD ();
	}
	public bool IsInTransition {
		get {
			return _windowState == WindowState.Opening || _windowState == WindowState.Closing;
		}
	}
	public bool IsOpenedOrOpening {
		get {
			return _windowState == WindowState.Opening || _windowState == WindowState.Opened;
		}
	}
	public bool IsClosedOrClosing {
		get {
			return _windowState == WindowState.Closed || _windowState == WindowState.Closing;
		}
	}
	public bool IsOpened {
		get {
			return _windowState == WindowState.Opened;
		}
	}
	public bool IsClosed {
		get {
			return _windowState == WindowState.Closed;
		}
	}

	public WindowState GetWindowState() {
		return _windowState;
	}

	public virtual void Reset () {
		_windowState = WindowState.Closed;
	}
	
	public virtual void Open () {
		_windowState = WindowState.Opening;
        gameObject.SetActive(true);
		UpdateHUD();
	}
	
	public virtual void Close() {
		// Does not deactivate. Deactivation waits for EndTransition.
		_windowState = WindowState.Closing;
	}
	
	public virtual void UpdateTransition() {
		
	}
	
	public virtual bool IsTransitionFinished() {
		return true;
	}

	public virtual void EndTransition() {
		switch( _windowState)
		{
		case WindowState.Opening :
			_windowState = WindowState.Opened;
			break;
		case WindowState.Closing :
			_windowState = WindowState.Closed;
            // Deactivates only after Closing completes, so a closing animation can still play.
            gameObject.SetActive(false);
            break;
		}
	}

	protected virtual void Update()
	{	// update only if in transition
		if( IsInTransition)
		{
			UpdateTransition();
			if( IsTransitionFinished() )
			{
				EndTransition() ;
			}
		}
	}

	public virtual void UpdateHUD()
	{
		
	}

}
