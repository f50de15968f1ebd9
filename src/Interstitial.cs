/*
 * Base for interstitial ads. A ShowAd overload stores optional start and end callbacks, fires the
 * start callbacks and OnStart, lets the subclass build _query through CreateAdQuery, and activates
 * the object. Update then polls the query each frame. Once the query is done, End clears it,
 * deactivates the object, stops the activity indicator and fires the end callbacks. IsDone is true
 * whenever no query is held.
 */
using UnityEngine;

public abstract class Interstitial : MonoBehaviour
{
    /* Types */
    public delegate void OnStartHandler();
    public delegate void OnEndHandler();

    /* Data */
    protected AdQuery _query;
    private OnStartHandler _onStart;
    private OnEndHandler _onEnd;

    /* Get/Set */
    public bool IsDone
    {
        get
        {
            return _query==null;
        }
    }

    public event OnStartHandler OnStart;
    public event OnEndHandler OnEnd;

    /* Functions */

    // UnityEngine::MonoBehaviour::Functions
    private void Awake()
    {
        // Keeps the object inactive, so Update does not run, until an ad is shown.
        if (_query==null)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (_query!=null)
        {
            // An ad still running at destruction is hidden and the indicator stopped.
            InternalHideAd();
        }
    }

    private void Update()
    {
        if (_query!=null && _query.IsDone)
        {
            End();
        }

        if (_query!=null && _query is BurstlyAdQuery )
        {
            ((BurstlyAdQuery)_query).CheckTime();
        }       
    }

    private void End()
    {
        _query = null;
        
        gameObject.SetActive(false);
        
        Handheld.StopActivityIndicator();
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.DontShow);
        
        if( _onEnd!=null )
        {
            _onEnd();
        }
        
        if(OnEnd!=null)
        {
            OnEnd();
        }
    }

    // Functions
    public void ShowAd( OnStartHandler onStart )
    {
        _onStart = onStart;
        _onEnd = null;
        InternalShowAd();
    }

    public void ShowAd( OnEndHandler onEnd )
    {
        _onStart = null;
        _onEnd = onEnd;
        InternalShowAd();
    }

    public void ShowAd( OnStartHandler onStart, OnEndHandler onEnd )
    {
        _onStart = onStart;
        _onEnd = onEnd;
        InternalShowAd();
    }

    public void ShowAd()
    {
        _onStart = null;
        _onEnd = null;
        InternalShowAd();
    }
    
    private void InternalShowAd()
    {
        if (_onStart!=null)
        {
            _onStart();
        }

        if (OnStart!=null)
        {
            OnStart();
        }       

        // CreateAdQuery must assign _query, which is read right after activation.
        CreateAdQuery();

        // Start the query
        gameObject.SetActive(true);

        // Trigger the callback's callback
        if (_query.IsDone)
        {
            // A query that is already done ends at once, so the end callbacks fire inside ShowAd.
            End();
        }
    }

    private void InternalHideAd()
    {
        Handheld.StopActivityIndicator();
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.DontShow);

        _query.Hide();
    }

    protected abstract void CreateAdQuery();
}
