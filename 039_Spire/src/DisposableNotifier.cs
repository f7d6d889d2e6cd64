using System;
using System.Threading;

internal class DisposableNotifier: IDisposable
{
    #region 字段
    private bool isDisposing;
    private bool isDisposed;
    #endregion

    #region 事件
    private EventHandler changed;
    #endregion

    #region 属性
    /// <summary>
    /// Gets a value that indicates whether the object is disposed.
    /// </summary>
    protected bool IsDisposed()
    {
        return this.isDisposed;
    }

    /// <summary>
    /// Gets a value that indicates whether the object is being disposed.
    /// </summary>
    public bool IsDisposing()
    {
        return this.isDisposing;
    }
    #endregion

    #region 方法
    /// <summary>
    /// Disposes the object.
    /// </summary>
    public void Dispose()
    {
        if (this.isDisposing)
        {
            return;
        }

        if (this.isDisposed)
        {
            return;
        }

        this.isDisposing = true;
        this.OnDisposing(true);
        this.isDisposing = false;
        this.isDisposed = true;
        this.OnChanged(EventArgs.Empty);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Called while the object is being disposed.
    /// </summary>
    protected virtual void OnDisposing(bool disposing)
    {
    }

    public void AddChanged(EventHandler handler)
    {
        EventHandler eventHandler1 = this.changed;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler1;
            EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
            eventHandler1 = Interlocked.CompareExchange<EventHandler>(ref this.changed, value, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
        
    }

    public void RemoveChanged(EventHandler handler)
    {
        EventHandler eventHandler1 = this.changed;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler1;
            EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
            eventHandler1 = Interlocked.CompareExchange<EventHandler>(ref this.changed, value, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
        
    }

    /// <summary>Raises the Changed event for the object.</summary>
    protected virtual void OnChanged(EventArgs e)
    {
        if (this.changed != null)
        {
            this.changed(this, e);
        }
    }
    #endregion
}
