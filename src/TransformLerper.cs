/*
 * Places this transform between two reference transforms by a percent clamped to 0..1, using
 * VectorTools.LerpTransform. Each setter calls Refresh at once, and Refresh returns without change
 * until both transforms are set.
 */
using UnityEngine;

public class TransformLerper : MonoBehaviour 
{
	private Transform _cachedTransform;

	public Transform CachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
		set
		{
			_cachedTransform = value;
		}
	}

	[SerializeField]
	private float _percent;

	[SerializeField]
	private Transform _startTransform;

	[SerializeField]
	private Transform _endTransform;

	public float Percent
	{
		get { return _percent; }
		set
		{
			_percent = Mathf.Clamp(value, 0f, 1f);
			Refresh();
		}
	}

	public Transform StartTransform
	{
		get { return _startTransform; }
		set
		{
			_startTransform = value;
			Refresh();
		}
	}

	public Transform EndTransform
	{
		get { return _endTransform; }
		set
		{
			_endTransform = value;
			Refresh();
		}
	}

	public void Refresh()
	{
		if (_startTransform == null) return;

		if (_endTransform == null) return;

		Transform lo_Transform = this.CachedTransform;
		// CachedTransform is first copied into a local because a property cannot be passed by ref.
		VectorTools.LerpTransform(ref lo_Transform, _startTransform, _endTransform, _percent);
	}
}
