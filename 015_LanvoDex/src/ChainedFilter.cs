/*
 * Wraps another IEditableContent, given to the constructor and never null there, and forwards
 * calls along that chain. IsActive and IsVisible return the wrapped content's values, or false
 * when none is held. Duplicate and Snapshot replace the wrapped content with the result of the
 * same call on it and return this same wrapper, not a new one. Subclasses supply Clone and raise
 * Changed through OnChanged, and Dispose passes on to the wrapped content.
 */
using System;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Threading;

internal abstract class ChainedFilter : IEditableContent
{
    private IEditableContent _nestedReader;
    private StringCallback _changed;

    public ChainedFilter(IEditableContent nestedReader)
    {
        if (nestedReader == null)
        {
            throw new ArgumentNullException(nameof(nestedReader));
        }

        this._nestedReader = nestedReader;
    }

    /// <summary>
    /// Add and remove update the handler field without a lock: each loop retries the combine or
    /// remove until CompareExchange finds the field unchanged since it was read.
    /// </summary>
    public event StringCallback Changed
    {
        add
        {
            StringCallback current, previous;
            current = this._changed;
            do
            {
                previous = current;
                current = System.Threading.Interlocked.CompareExchange<StringCallback>(ref _changed, (StringCallback)Delegate.Combine(previous, value), previous);
            } while ((object)current != (object)previous);
        }
        remove
        {
            StringCallback current, previous;
            current = this._changed;
            do
            {
                previous = current;
                current = System.Threading.Interlocked.CompareExchange<StringCallback>(ref _changed, (StringCallback)Delegate.Remove(previous, value), previous);
            } while ((object)current != (object)previous);
        }
    }

    public bool IsActive
    {
        get
        {
            if (_nestedReader != null)
            {
                return _nestedReader.IsActive;
            }

            return false;
        }
    }

    public bool IsVisible
    {
        get
        {
            if (_nestedReader != null) { return _nestedReader.IsVisible; }

            return false;
        }
    }

    public IEditableContent Duplicate()
    {
        _nestedReader = _nestedReader.Duplicate();
        return this;
    }

    public IEditableContent Snapshot()
    {
        // When the wrapped content is not visible, null is returned and the wrapped content is
        // left as it was.
        if (!_nestedReader.IsVisible)
        {
            return null;
        }

        _nestedReader = _nestedReader.Snapshot();
        return this;
    }

    internal IEditableContent Next
    {
        get
        {
            return this._nestedReader;
        }
    }

    public abstract Object Clone();

    protected void OnChanged(string oldXamlType)
    {
        // Does nothing when no handler is subscribed.
        if (_changed != null)
        {
            _changed(oldXamlType);
        }
    }

    public void Dispose()
    {
        if (Next != null)
        {
            Next.Dispose();
        }
    }
}
