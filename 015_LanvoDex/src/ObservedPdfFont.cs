internal partial class ObservedPdfFont : PdfFont2, IStyledElement, IItemAddedListener, IClearWatcher, IItemRemovedObserver
{
    /// <summary>
    /// The wrapped font that the name, style and glyph-map accessors forward to; it is assigned
    /// only through SetSource.
    /// </summary>
    private PdfFont2 source;
    /// <summary>
    /// The list whose add, remove and clear events come back into this object through the three
    /// listener interfaces. GetGlyphPage resolves only the ids this list contains.
    /// </summary>
    private ObservableItemList subscribers;
    /// <summary>
    /// Glyph names kept in step with the subscribers list: a name is added when an item is added,
    /// and mts is called with the name when an item is removed.
    /// </summary>
    private StringSet2 pendingWork;
    private bool initialized;
    private object syncRoot = new object();

    /// <summary>
    /// The base constructor receives the source's encoding. Registering this object on the new list
    /// as listener, observer and watcher means every later change to the subscribers list reaches
    /// pendingWork.
    /// </summary>
    internal ObservedPdfFont(PdfFont2 source) : base(source.Encoding())
    {
        SetSource(source);
        subscribers = new ObservableItemList();
        subscribers.Listeners.Add(this);
        subscribers.Observers.AddObserver(this);
        subscribers.Watchers.Add(this);
        pendingWork = new StringSet2();
        // Each event handler calls mtv first and ends with mtw in a finally block, so this call
        // leaves the new set in the same state a handler leaves it in.
        pendingWork.mtw();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Family()
    {
        return source.Family();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Text()
    {
        return source.Text();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Font.Common.FontStyle
    Style()
    {
        return source.Style();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Name()
    {
        return source.Name();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override CultureNameTable Pen()
    {
        return source.Pen();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override CharMapBase Glyph()
    {
        return source.Glyph();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ObservableItemList GetSubscribers()
    {
        return subscribers;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal StringSet2 GetPendingWork()
    {
        return pendingWork;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual ITextRun GetSourceState()
    {
        return EnsureSource();
    }

    /// <summary>
    /// Ids outside the subscribers list give null without any lookup. For contained ids, the base
    /// lookup runs on this object: name resolution uses Glyph(), which is the source's map, while
    /// BuildGlyphRun uses this instance's own runs and char map.
    /// </summary>
    public override GlyphPage GetGlyphPage(ValueBase glyphId)
    {
        if (GetSubscribers().Contains(glyphId))
        {
            return base.GetGlyphPage(glyphId);
        }
        return null;
    }

    protected void SetSource(PdfFont2 value)
    {
        source = value;
        initialized = true;
    }

    public void OnSourceCleared(object sender)
    {
        // The finally block makes mtw run even if mtv or mtu throws, so the set is never left
        // between the two calls.
        try
        {
            pendingWork.mtv();
            pendingWork.mtu();
        }
        finally
        {
            pendingWork.mtw();
        }
    }

    public void OnSourceItemRemoved(object sender, ItemEventArgs e)
    {
        try
        {
            pendingWork.mtv();
            // The element is cast to ValueBase, so an element of any other type throws
            // InvalidCastException before the set is touched.
            pendingWork.mts(GetGlyphName((ValueBase)e.Element));
        }
        finally
        {
            pendingWork.mtw();
        }
    }

    public void OnSourceItemAdded(object sender, ItemEventArgs e)
    {
        try
        {
            pendingWork.mtv();
            pendingWork.Add(GetGlyphName((ValueBase)e.Element));
        }
        finally
        {
            pendingWork.mtw();
        }
    }

    /// <summary>
    /// A ZeroValue code is cast to char and mapped through the glyph map; the result is null when
    /// the entry is not a NameValue. A NameValue gives its own name, and any other id gives the
    /// name of NameValue.Empty.
    /// </summary>
    internal string GetGlyphName(ValueBase glyphId)
    {
        if (glyphId is ZeroValue)
        {
            NameValue nameValue = Glyph(
                    ).GetGlyph(
                        (char)((ZeroValue)glyphId).GetValue()) as NameValue;
            if (nameValue != null)
            {
                return nameValue.Name();
            }
            return null;
        }
        else if (glyphId is NameValue)
        {
            return ((NameValue)glyphId).Name();
        }
        return NameValue.Empty.Name();
    }

    /// <summary>
    /// The three explicit interface implementations only route each event kind to its public
    /// handler.
    /// </summary>
    void IItemAddedListener.Report(object sender, ItemEventArgs e)
    {
        OnSourceItemAdded(sender, e);
    }

    void IItemRemovedObserver.Report(object sender, ItemEventArgs e)
    {
        OnSourceItemRemoved(sender, e);
    }

    void IClearWatcher.Report(object sender)
    {
        OnSourceCleared(sender);
    }
}
