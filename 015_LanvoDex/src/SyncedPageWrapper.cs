using System;

internal partial class SyncedPageWrapper
    : TrueTypeFont2, IStyledElement, AddObserver, ClearObserver, IWriter
{
    private TrueTypeFont2 _source;
    private ObservableItemList _subscribers;
    private IntSet _buffer;
    private bool _hasSource;
    private object _sourceLock = new Object();

    internal SyncedPageWrapper(TrueTypeFont2 source)
        : base(source.Encoding, ActionCollection2.Copy(source.Actions))
    {
        SetSource(source);

        _subscribers = new ObservableItemList();
        _subscribers.AddHandlers.Add(this);
        _subscribers.RemoveHandlers.Add(this);
        _subscribers.ClearHandlers.Add(this);

        _buffer = new IntSet();
        _buffer.Lock();

        ((GlyfTable2)Actions.Sibling).SetGlyphSet(this);
        ((OffsetIndex)Actions.Child).Attach(this);
    }

    public override string Title
    {
        get { return _source.Family; }
    }

    public override string DisplayText
    {
        get { return _source.Text; }
    }

    public override LanvoDex.General.Paper.Font.Common.FontStyle DefaultFontStyle
    {
        get { return _source.Style; }
    }

    public override string Subject
    {
        get { return _source.Name; }
    }

    public override CultureNameTable Resources
    {
        get { return _source.Pen; }
    }

    public override CharMapBase CharMap
    {
        get { return _source.Glyph; }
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

    public override GlyphPage GetPage(ValueBase key)
    {
        if (GetSubscribers().Contains(key))
            return base.GetPage(key);
        return null;
    }

    protected void SetSource(TrueTypeFont2 source)
    {
        _source = source;
        _hasSource = true;
    }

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
            _buffer.Remove(GetGlyphIndex(e.Item));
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
            _buffer.Add(GetGlyphIndex(e.Item));
        }
        finally
        {
            _buffer.Lock();
        }
    }
}
