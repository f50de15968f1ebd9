/*
 * Base for camera behaviours that drive a shared, inspector-assigned camera Transform. Each frame,
 * only the Unity callback chosen by _updateTimeType forwards its delta time to InternalUpdate, and
 * nothing runs while GameFlowManager reports a pause. InternalUpdate calls UpdateTransition until
 * it returns true, then calls UpdateCamera on that tick and every later one. Because
 * _transitionFinished starts true and only SetTransitionFinished or a transition's own result
 * changes it, no transition runs until SetTransitionFinished(false) is called.
 */
using UnityEngine;

public abstract class CameraComponent : MonoBehaviour
{
    public bool IsTransitionFinished
    {
        get { return _transitionFinished; }
        private set { }
    }
	//--------------------------------------------------PUBLIC---------------------------------------------------------
    [SerializeField]
    protected Transform _cameraTransform;
    protected abstract void UpdateCamera(float elapsedTime);
    public abstract void StartWithTransition(Transform targetTransform);
    public abstract void StartNow(Transform targetTransform);
    public abstract bool UpdateTransition(float elapsedTime);
	//--------------------------------------------------PRIVATE--------------------------------------------------------
	[SerializeField]
    private UpdateTimeType _updateTimeType = UpdateTimeType.FixedUpdate;
    private bool _transitionFinished = true;

    protected void Update()
    {
        if (GameFlowManager.IsPaused())
            return;
        // Update and LateUpdate pass Time.deltaTime and FixedUpdate passes Time.fixedDeltaTime, so
        // the step always matches the loop the component runs in.
        if (_updateTimeType == UpdateTimeType.Update)
            InternalUpdate(Time.deltaTime);
    }

    protected void FixedUpdate()
    {
        if (GameFlowManager.IsPaused())
            return;
        if (_updateTimeType == UpdateTimeType.FixedUpdate)
            InternalUpdate(Time.fixedDeltaTime);
    }

    protected void LateUpdate()
    {
        if (GameFlowManager.IsPaused())
            return;
        if (_updateTimeType == UpdateTimeType.LateUpdate)
            InternalUpdate(Time.deltaTime);
    }

    private void InternalUpdate(float elapsedTime)
    {
        if (!_transitionFinished)
        {
            _transitionFinished = UpdateTransition(elapsedTime);
            // A true result falls through, so UpdateCamera also runs on the tick the transition
            // ends.
            if (!_transitionFinished)
                return;
        }
        UpdateCamera(elapsedTime);
    }

    public void SetTransitionFinished(bool isFinished)
    {
        _transitionFinished = isFinished;
    }
}
