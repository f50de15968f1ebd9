/*
 * Sets this object's local scale to a linear blend between a start scale and an end scale, by a
 * percent clamped to 0..1. Each property setter calls Refresh at once. Values set directly in the
 * inspector only take effect on the next Refresh.
 */
using UnityEngine;

public class Scaler : MonoBehaviour 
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
	private Vector3 _startScale;

	[SerializeField]
	private Vector3 _endScale;

	public float Percent
	{
		get { return _percent; }
		set
		{
			_percent = Mathf.Clamp(value, 0f, 1f);
			Refresh();
		}
	}

	public Vector3 StartScale
	{
		get { return _startScale; }
		set
		{
			_startScale = value;
			Refresh();
		}
	}

	public Vector3 EndScale
	{
		get { return _endScale; }
		set
		{
			_endScale = value;
			Refresh();
		}
	}

	public void Refresh()
	{
		Transform lo_Transform = this.CachedTransform;
		Vector3 lo_NewScale = Vector3.Lerp(_startScale, _endScale, _percent);
		lo_Transform.localScale = lo_NewScale;
	}
}
