using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Uber event handler.
/// </summary>
[System.Serializable]
public class UEventHandler
{
    /// <summary>
    /// Request a delegate fired at trigger time
    /// </summary>
    /// <value>The on trigger.</value>
    public delegate void EventHandler();

    /// <summary>
    /// Gets or sets the subscribers.
    /// </summary>
    /// <value>The subscribers.</value>
    private List<EventHandler> subscribers = new List<EventHandler>();

    /// <summary>
    /// Gets or sets the on trigger.
    /// </summary>
    /// <value>The on trigger.</value>
    private event EventHandler onTrigger;

    /// <summary>
    /// Clear this instance.
    /// </summary>
    public void Clear()
    {
        // Removing each tracked handler, emptying the list and nulling the event leaves no
        // subscribers behind.
        for (int i = 0; i < subscribers.Count; ++i)
        {
            onTrigger -= subscribers[i];
        }

        subscribers.Clear();
        onTrigger = null;
    }

    /// <summary>
    /// Called when the handler is about to be destroyed
    /// </summary>
    void OnDestroy()
    {
        Clear();
    }

    /// <summary>
    /// Invoke this instance.
    /// </summary>
    public void Invoke()
    {
        if (onTrigger != null)
        {
            onTrigger.Invoke();
        }
    }

    /// <summary>
    /// Add the specified c1 and c2.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static UEventHandler operator +(UEventHandler c1, EventHandler c2)
    {
        // Handlers are tracked in a list as well as the event so Clear can remove them one by one.
        c1.onTrigger += c2;

        c1.subscribers.Add(c2);

        return c1;
    }

    /// <summary>
    /// Remove the specified c1 and c2.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static UEventHandler operator -(UEventHandler c1, EventHandler c2)
    {
        c1.onTrigger -= c2;

        // Removes only one occurrence, matching how the event removes a handler added twice.
        c1.subscribers.Remove(c2);

        return c1;
    }

    /// <summary>
    /// Raises the not operator event.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static bool operator !=(UEventHandler c1, EventHandler c2)
    {
        // Compares against the whole combined delegate, so with two or more subscribers this is
        // true for any single handler.
        if (object.ReferenceEquals(c1.onTrigger, null))
        {
            return !object.ReferenceEquals(c2, null);
        }
        else
        {
            return !c1.onTrigger.Equals(c2);
        }
    }

    /// <summary>
    /// Raises the operator event.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static bool operator ==(UEventHandler c1, EventHandler c2)
    {
        // A handler counts as equal only when it is the sole subscriber; a null event equals only
        // a null handler.
        if (object.ReferenceEquals(c1.onTrigger, null))
        {
            return object.ReferenceEquals(c2, null);
        }
        else
        {
            return c1.onTrigger.Equals(c2);
        }
    }
}

/// <summary>
/// UE vent handler.
/// </summary>
[System.Serializable]
public class UEventHandler<T1>
{
    /// <summary>
    /// Request a delegate fired at trigger time
    /// </summary>
    /// <value>The on trigger.</value>
    public delegate void EventHandler(T1 t1);

    /// <summary>
    /// Gets or sets the subscribers.
    /// </summary>
    /// <value>The subscribers.</value>
    private List<EventHandler> subscribers = new List<EventHandler>();

    /// <summary>
    /// Gets or sets the on trigger.
    /// </summary>
    /// <value>The on trigger.</value>
    private event EventHandler onTrigger;

    /// <summary>
    /// Clear this instance.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < subscribers.Count; ++i)
        {
            onTrigger -= subscribers[i];
        }

        subscribers.Clear();
        onTrigger = null;
    }

    /// <summary>
    /// Called when the handler is about to be destroyed
    /// </summary>
    void OnDestroy()
    {
        Clear();
    }

    /// <summary>
    /// Invoke the specified t1.
    /// </summary>
    /// <param name="t1">T1.</param>
    public void Invoke(T1 t1)
    {
        if (onTrigger != null)
        {
            onTrigger.Invoke(t1);
        }
    }

    /// <summary>
    /// Add the specified c1 and c2.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static UEventHandler<T1> operator +(UEventHandler<T1> c1, EventHandler c2)
    {
        c1.onTrigger += c2;

        c1.subscribers.Add(c2);

        return c1;
    }

    /// <summary>
    /// Remove the specified c1 and c2.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static UEventHandler<T1> operator -(UEventHandler<T1> c1, EventHandler c2)
    {
        c1.onTrigger -= c2;

        c1.subscribers.Remove(c2);

        return c1;
    }

    /// <summary>
    /// Raises the not operator event.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static bool operator !=(UEventHandler<T1> c1, EventHandler c2)
    {
        if (object.ReferenceEquals(c1.onTrigger, null))
        {
            return !object.ReferenceEquals(c2, null);
        }
        else
        {
            return !c1.onTrigger.Equals(c2);
        }
    }

    /// <summary>
    /// Raises the operator event.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static bool operator ==(UEventHandler<T1> c1, EventHandler c2)
    {
        if (object.ReferenceEquals(c1.onTrigger, null))
        {
            return object.ReferenceEquals(c2, null);
        }
        else
        {
            return c1.onTrigger.Equals(c2);
        }
    }
}

/// <summary>
/// Uber event handler.
/// </summary>
[System.Serializable]
public class UEventHandler<T1, T2>
{
    /// <summary>
    /// Request a delegate fired at trigger time
    /// </summary>
    /// <value>The on trigger.</value>
    public delegate void EventHandler(T1 t1, T2 t2);

    /// <summary>
    /// Gets or sets the subscribers.
    /// </summary>
    /// <value>The subscribers.</value>
    private List<EventHandler> subscribers = new List<EventHandler>();

    /// <summary>
    /// Gets or sets the on trigger.
    /// </summary>
    /// <value>The on trigger.</value>
    private event EventHandler onTrigger;

	/// <summary>
	/// Clear this instance.
	/// </summary>
    public void Clear()
    {
        for (int i = 0; i < subscribers.Count; ++i)
        {
            onTrigger -= subscribers[i];
        }

        subscribers.Clear();
        onTrigger = null;
    }

    /// <summary>
    /// Called when the handler is about to be destroyed
    /// </summary>
    void OnDestroy()
    {
        Clear();
    }

    /// <summary>
    /// Invoke the specified t1 and t2.
    /// </summary>
    /// <param name="t1">T1.</param>
    /// <param name="t2">T2.</param>
    public void Invoke(T1 t1, T2 t2)
    {
        if (onTrigger != null)
        {
            onTrigger.Invoke(t1, t2);
        }
    }

    /// <summary>
    /// Add the specified c1 and c2.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static UEventHandler<T1, T2> operator +(UEventHandler<T1, T2> c1, EventHandler c2)
    {
        c1.onTrigger += c2;

        c1.subscribers.Add(c2);

        return c1;
    }

    /// <summary>
    /// Remove the specified c1 and c2.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static UEventHandler<T1, T2> operator -(UEventHandler<T1, T2> c1, EventHandler c2)
    {
        c1.onTrigger -= c2;

        c1.subscribers.Remove(c2);

        return c1;
    }

    /// <summary>
    /// Raises the not operator event.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static bool operator !=(UEventHandler<T1, T2> c1, EventHandler c2)
    {
        if (object.ReferenceEquals(c1.onTrigger, null))
        {
            return !object.ReferenceEquals(c2, null);
        }
        else
        {
            return !c1.onTrigger.Equals(c2);
        }
    }

    /// <summary>
    /// Raises the operator event.
    /// </summary>
    /// <param name="c1">C1.</param>
    /// <param name="c2">C2.</param>
    public static bool operator ==(UEventHandler<T1, T2> c1, EventHandler c2)
    {
        if (object.ReferenceEquals(c1.onTrigger, null))
        {
            return object.ReferenceEquals(c2, null);
        }
        else
        {
            return c1.onTrigger.Equals(c2);
        }
    }
}
