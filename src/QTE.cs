/*
 * Base class for quick-time events: callers pass a result callback through SetParams, call Begin,
 * and can subscribe to OnQTEDone.
 */
using System;
using UnityEngine;

public abstract class QTE :MonoBehaviour
{
    public event Action OnQTEDone;
    protected Action<double> callback;

    public virtual void SetParams(Action<double> callback)
    {
        this.callback = callback;
    }

    public abstract void Begin();

    public virtual void QTEDone()
    {
        if (OnQTEDone != null)
            OnQTEDone();
    }
}
