/*
 * SelfDestruct only raises a flag. The GameObject is destroyed on the next Update that sees the
 * flag, so destruction is deferred to Update. Subclasses override the virtual lifecycle methods.
 */
using UnityEngine;

public class SelfDestructSwitch :MonoBehaviour
{
    public bool mb_SelfDestruct;
    
    protected virtual void Awake()
    {
    }
    
    protected virtual void Start()
    {
    }
    
    protected virtual void OnDestroy()
    {
    }
    
    public void SelfDestruct()
    {
        mb_SelfDestruct = true;
    }
    
    protected virtual void Update()
    {
        if(mb_SelfDestruct)
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    protected virtual void FixedUpdate()
    {
        if (GameFlowManager.IsPaused())
        {
            return;
        }
    }
}
