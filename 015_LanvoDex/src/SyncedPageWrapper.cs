/*
 * Wraps a source OpenTypeFace. The base gets the source's encoding and a copy of its tables, and
 * the name, style and glyph-map queries forward to the source. The subscriber list reports adds,
 * removes and clears back to this object, and each report updates the IntSet buffer of glyph
 * indexes between Unlock and Lock. GetGlyph returns a glyph only for keys the subscriber list
 * contains.
 */
using System;

internal partial class SyncedPageWrapper
    : OpenTypeFace, IStyledElement, IItemAddedListener, IClearWatcher, IItemRemovedObserver
{
    private OpenTypeFace _source;
    private ObservableItemList _subscribers;
    private IntSet _buffer;
    private bool _hasSource;
    private object _sourceLock = new Object();

    internal SyncedPageWrapper(OpenTypeFace source)
        : base(source.Encoding(), ActionCollection2.Copy(source.Tables()))
    {
        SetSource(source);

        _subscribers = new ObservableItemList();
        _subscribers.Listeners.Add(this);
        _subscribers.Observers.AddObserver(this);
        _subscribers.Watchers.Add(this);

        _buffer = new IntSet();
        // Locked at once, so the buffer changes only inside the handlers below, each of which
        // unlocks it briefly.
        _buffer.Lock();

        ((GlyfTable2)Tables().Sibling).SetGlyphSet(this);
        ((OffsetIndex)Tables().Child).Attach(this);
    }

    public override string Family()
    {
        return _source.Family();
    }

    public override string Text()
    {
        return _source.Text();
    }

    public override LanvoDex.General.Paper.Font.Common.FontStyle Style()
    {
        return _source.Style();
    }

    public override string Name()
    {
        return _source.Name();
    }

    public override CultureNameTable Pen()
    {
        return _source.Pen();
    }

    public override CharMapBase Glyph()
    {
        return _source.Glyph();
    }

    public ObservableItemList GetSubscribers()
    {
        return _subscribers;
    }

    internal IntSet Buffer
    {
        get { return _buffer; }
    }

    public virtual ITextRun GetSourceState()
    {
        return GetSource();
    }

    public override GlyphPage GetGlyph(ValueBase key)
    {
        // Keys absent from the subscriber list give null, with no lookup in the base.
        if (GetSubscribers().Contains(key))
            return base.GetGlyph(key);
        return null;
    }

    protected void SetSource(OpenTypeFace source)
    {
        _source = source;
        _hasSource = true;
    }

    /// <summary>
    /// Empties the buffer; the finally block relocks it even if Clear throws.
    /// </summary>
    public void HandleCleared(object sender)
    {
        try
        {
            _buffer.Unlock();
            _buffer.Clear();
        }
        finally
        {
            _buffer.Lock();
        }
    }

    public void HandleItemRemoved(object sender, ItemEventArgs e)
    {
        try
        {
            _buffer.Unlock();
            // An element that is not a ValueBase throws InvalidCastException here, and the finally
            // block still relocks the buffer.
            _buffer.Remove(GetGlyphIndex((ValueBase)e.Element));
        }
        finally
        {
            _buffer.Lock();
        }
    }

    public void HandleItemAdded(object sender, ItemEventArgs e)
    {
        try
        {
            _buffer.Unlock();
            _buffer.Add(GetGlyphIndex((ValueBase)e.Element));
        }
        finally
        {
            _buffer.Lock();
        }
    }

    /// <summary>
    /// The three interfaces each declare a Report method, so explicit implementations route each
    /// one to its matching handler.
    /// </summary>
    void IItemAddedListener.Report(object sender, ItemEventArgs e)
    {
        HandleItemAdded(sender, e);
    }

    void IItemRemovedObserver.Report(object sender, ItemEventArgs e)
    {
        HandleItemRemoved(sender, e);
    }

    void IClearWatcher.Report(object sender)
    {
        HandleCleared(sender);
    }
}
