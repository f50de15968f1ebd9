/// <summary>
/// Tracks an ad request's completion with a flag that starts true; Finish and Hide set it true.
/// </summary>
public class AdQuery
{
	protected bool		_isDone =							true;

	public virtual
	bool
	IsDone
	{
		get { return _isDone; }
		set { _isDone = value; }
	}

	protected virtual
	void
	Finish ()
	{
		_isDone =										true;
	}

	public virtual
	void
	Hide ()
	{
		_isDone =										true;
	}
}
