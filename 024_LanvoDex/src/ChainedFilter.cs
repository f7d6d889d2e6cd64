/*
 * Wraps another Filter and forwards navigation queries to it. Each step replaces the wrapped
 * filter with the step's result but returns the wrapper itself, so callers keep holding the
 * wrapper. Change listeners live in one multicast delegate that compare-and-swap loops update, and
 * NotifyChanged invokes it with a string. Disposing the wrapper disposes the wrapped filter.
 */
using System;
using System.Threading;

internal abstract class ChainedFilter : Filter
{
    private Filter inner;

    private ChangeCallback changed;

    public abstract object Clone();

    public ChainedFilter(Filter A_0)
    {
        int num = 16;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
        }
        this.inner = A_0;
    }

    public void AddChangeListener(ChangeCallback A_0)
    {
        // Retries until no other thread replaced the delegate between the read and the swap, so
        // concurrent adds are not lost.
        for (; ; )
        {
            ChangeCallback current = this.changed;
            ChangeCallback combined = (ChangeCallback)Delegate.Combine(current, A_0);
            if ((object)Interlocked.CompareExchange<ChangeCallback>(ref this.changed, combined, current) == (object)current)
            {
                break;
            }
        }
    }

    public void RemoveChangeListener(ChangeCallback A_0)
    {
        for (; ; )
        {
            ChangeCallback current = this.changed;
            ChangeCallback remaining = (ChangeCallback)Delegate.Remove(current, A_0);
            if ((object)Interlocked.CompareExchange<ChangeCallback>(ref this.changed, remaining, current) == (object)current)
            {
                break;
            }
        }
    }

    public bool HasNext()
    {
        // The wrapped filter can become null when a step returns null, and both queries then
        // report false.
        if (this.inner != null)
        {
            return this.inner.HasNext();
        }
        return false;
    }

    public bool HasPrevious()
    {
        if (this.inner != null)
        {
            return this.inner.HasPrevious();
        }
        return false;
    }

    public Filter StepForward()
    {
        this.inner = this.inner.StepForward();
        return this;
    }

    public Filter StepForwardIfAble()
    {
        // Steps only when the wrapped filter reports a previous position; otherwise returns null
        // and keeps the current wrapped filter.
        if (this.inner.HasPrevious())
        {
            this.inner = this.inner.StepForwardIfAble();
            return this;
        }
        return null;
    }

    internal Filter GetInner()
    {
        return this.inner;
    }

    protected void NotifyChanged(string A_0)
    {
        if (this.changed != null)
        {
            this.changed(A_0);
        }
    }

    public void Dispose()
    {
        if (this.GetInner() != null)
        {
            this.GetInner().Dispose();
        }
    }
}
