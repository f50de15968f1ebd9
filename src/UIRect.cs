/*
 * A widget that keeps its own serialized size and pivot alignment and caches its edges in local
 * and world space. Setting LocalSize, LocalWidth, LocalHeight or Alignment recomputes the cache,
 * as do Awake and OnDrawGizmos; moving or scaling the transform does not, so the World values hold
 * as of the last recompute. Local edges come from pivot offsets, and each edge is then mapped
 * through the transform on its own axis. In the editor it draws the rectangle's outline and a
 * transparent cube.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Rect")]
[System.Serializable()]
public class UIRect : UIWidget
{
    [SerializeField]
    private Vector2 m_Size;
    
    [SerializeField]
    private UIWidget.Pivot m_Alignment;
    
    /// <summary>
    /// World edges and size, written only by UpdateCache.
    /// </summary>
    private float m_WorldLeft;
    private float m_WorldRight;
    private float m_WorldTop;
    private float m_WorldBottom;
    private float m_WorldWidth;
    private float m_WorldHeight;
    
    /// <summary>
    /// Local edges measured from the pivot, with y growing upward, so top lies above bottom.
    /// </summary>
    private float m_LocalLeft;
    private float m_LocalRight;
    private float m_LocalTop;
    private float m_LocalBottom;

    private Transform _cachedTransform = null;
       
    /// <summary>
    /// Cached Transform.
    /// </summary>
    
    private Transform CachedTransform
    {
        // Looks up transform on first use and reuses it on later calls.
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            
            return _cachedTransform;
        }
    }
    
    
    public Vector2 LocalSize
    {
        get
        {
            return m_Size;
        }
        set
        {
            m_Size = value;
            UpdateCache();
        }
    }
    
    public float LocalWidth
    {
        get
        {
            return m_Size.x;
        }
        set
        {
            m_Size = new Vector2(value, m_Size.y);
            UpdateCache();
        }
    }
    
    public float LocalHeight
    {
        get
        {
            return m_Size.y;
        }
        set
        {
            m_Size = new Vector2(m_Size.x, value);
            UpdateCache();
        }
    }
    
    public UIWidget.Pivot Alignment
    {
        get
        {
            return m_Alignment;
        }
        set
        {
            m_Alignment = value;
            UpdateCache();
        }
    }
    
    public float WorldLeft
    {
        get
        {
            return m_WorldLeft;
        }
    }
    
    public float WorldRight
    {
        get
        {
            return m_WorldRight;
        }
    }
    
    public float WorldTop
    {
        get
        {
            return m_WorldTop;
        }
    }
    
    public float WorldBottom
    {
        get
        {
            return m_WorldBottom;
        }
    }
    
    public float WorldWidth
    {
        get
        {
            return m_WorldWidth;
        }
    }
    
    public float WorldHeight
    {
        get
        {
            return m_WorldHeight;
        }
    }
    
    /// <summary>
    /// Example: a size of 100 x 40 with Center alignment gives local left -50, right 50, top 20 and
    /// bottom -20; with an unrotated, unscaled transform at x = 10, world left is -40 and width is
    /// 100.
    /// </summary>
    protected void UpdateCache()
    {
        m_LocalLeft = GetHorizontalOffset();
        m_LocalRight = m_Size.x + GetHorizontalOffset();
        m_LocalTop = GetVerticalOffset();
        m_LocalBottom = -m_Size.y + GetVerticalOffset();
        
        // Each edge is mapped alone with the other coordinates at zero, and only its x or y is
        // kept; Abs keeps width and height non-negative when scale flips an axis.
        m_WorldLeft = CachedTransform.TransformPoint(new Vector3(m_LocalLeft, 0, 0)).x;
        m_WorldRight = CachedTransform.TransformPoint(new Vector3(m_LocalRight, 0, 0)).x;
        m_WorldTop = CachedTransform.TransformPoint(new Vector3(0, m_LocalTop, 0)).y;
        m_WorldBottom = CachedTransform.TransformPoint(new Vector3(0, m_LocalBottom, 0)).y;
        
        m_WorldWidth = Mathf.Abs(m_WorldRight - m_WorldLeft);
        m_WorldHeight = Mathf.Abs(m_WorldBottom - m_WorldTop);
    }
    
    /// <summary>
    /// Shift of the left edge from the pivot: minus the width for right pivots, minus half the
    /// width for centred ones, and 0 for left pivots.
    /// </summary>
    protected float GetHorizontalOffset()
    {
        if (m_Alignment == UIWidget.Pivot.BottomRight ||
            m_Alignment == UIWidget.Pivot.Right ||
            m_Alignment == UIWidget.Pivot.TopRight)
        {
            return -m_Size.x;
        } 
        else if (m_Alignment == UIWidget.Pivot.Bottom ||
                 m_Alignment == UIWidget.Pivot.Center ||
                 m_Alignment == UIWidget.Pivot.Top)
        {
            return -(m_Size.x / 2);
        } 
        else
        {
            return 0;
        }
    }
    
    /// <summary>
    /// Shift of the top edge from the pivot: plus the height for bottom pivots, half the height for
    /// middle ones, and 0 for top pivots; bottom is then top minus the height.
    /// </summary>
    protected float GetVerticalOffset()
    {
        if (m_Alignment == UIWidget.Pivot.BottomRight ||
            m_Alignment == UIWidget.Pivot.Bottom ||
            m_Alignment == UIWidget.Pivot.BottomLeft)
        {
            return m_Size.y;
        } 
        else if (m_Alignment == UIWidget.Pivot.Right ||
                 m_Alignment == UIWidget.Pivot.Center ||
                 m_Alignment == UIWidget.Pivot.Left)
        {
            return (m_Size.y / 2);
        } 
        else
        {
            return 0;
        }
    }      
    
    /// <summary>
    /// Only fills the cache; the base Awake is not called.
    /// </summary>
    protected override void Awake()
    {
        UpdateCache();
    }
    
    void OnDrawGizmos()
    {
        if (enabled)
        {
            // Recomputes first, so the outline follows size edits and transform moves in the
            // editor.
            UpdateCache();
            
            Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 0.5f);
            
            // The outline is drawn from world edges at the transform's z.
            float z = CachedTransform.position.z;
            Gizmos.DrawLine(new Vector3(WorldLeft, WorldTop, z), new Vector3(WorldLeft, WorldBottom, z));
            Gizmos.DrawLine(new Vector3(WorldLeft, WorldBottom, z), new Vector3(WorldRight, WorldBottom, z));
            Gizmos.DrawLine(new Vector3(WorldRight, WorldBottom, z), new Vector3(WorldRight, WorldTop, z));
            Gizmos.DrawLine(new Vector3(WorldRight, WorldTop, z), new Vector3(WorldLeft, WorldTop, z));
            
            Gizmos.color = new Color(0, 0, 0, 0);
            
            // Set after the lines are drawn, so only the cube is drawn in the transform's local
            // space.
            Gizmos.matrix = CachedTransform.localToWorldMatrix;
            Gizmos.DrawCube(Vector3.zero, new Vector3(m_Size.x, m_Size.y, 0));
            
        }
    }
}
