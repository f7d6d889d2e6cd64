using System;

/// <summary>
/// Font face wrapper that records which glyphs are in use.
/// </summary>
internal partial class SyncedProxy : FontFaceBase, IFaceProxy, IItemReporter, IFaceCache, IItemListener
{
    private FontFaceBase _documentObject;
    private ObservableItemList _renderSettings;
    private IntSet _threadDispatcher;
    private bool initialized;
    private object _lock = new object();

    #region Constructors.
    /// <summary>
    /// Initializes a new instance of the <see cref="T:SyncedProxy"/> class.
    /// </summary>
    /// <param name="referenceHolder">The wrapped font face.</param>
    internal SyncedProxy(FontFaceBase referenceHolder)
        : base(referenceHolder.GetData(), FaceInfo.Create(referenceHolder.GetTables()))
    {
        Attach(referenceHolder);
        _renderSettings = new ObservableItemList();
        _renderSettings.Listeners.Add(this);
        _renderSettings.Observers.Add(this);
        _renderSettings.Watchers.Add(this);
        _threadDispatcher = new IntSet();
        _threadDispatcher.Lock();
        ((GlyfSubsetTable)GetTables().GetGlyphTable()).SetSource(this);
        ((ChunkIndexWriter)GetTables().GetIndexTable()).Attach(this);
    }
    #endregion

    #region Properties.
    public override string PostScriptName
    {
        get { return _documentObject.PostScriptName; }
    }

    public override string Style
    {
        get { return _documentObject.Style; }
    }

    public override LanvoDex.General.Paper.Font.Common.FontStyle FullName
    {
        get { return _documentObject.FullName; }
    }

    public override string FamilyName
    {
        get { return _documentObject.FamilyName; }
    }

    public override CultureNameTable Ascent
    {
        get { return _documentObject.Ascent; }
    }

    public override FaceDescriptor Descent
    {
        get { return _documentObject.Descent; }
    }

    /// <summary>
    /// Gets the list of glyphs in use.
    /// </summary>
    public ObservableItemList Target
    {
        get { return _renderSettings; }
    }

    /// <summary>
    /// Gets the set of used glyph indices.
    /// </summary>
    internal IntSet Encoding
    {
        get { return _threadDispatcher; }
    }

    /// <summary>
    /// Gets the wrapped font face.
    /// </summary>
    public virtual IFontFace Source
    {
        get { return GetLockedDocument(); }
    }
    #endregion

    #region Methods.
    /// <summary>
    /// Gets the glyph for the given key when it is in use.
    /// </summary>
    public override Glyph GetGlyph(EquatableKey key)
    {
        if (Target.Contains(key))
        {
            return base.GetGlyph(key);
        }
        return null;
    }
    #endregion

    #region Non-public methods.
    /// <summary>
    /// Sets the wrapped font face.
    /// </summary>
    /// <param name="document"></param>
    protected void Attach(FontFaceBase document)
    {
        _documentObject = document;
        initialized = true;
    }

    /// <summary>
    /// Clears the set of used glyph indices.
    /// </summary>
    /// <param name="data">The data.</param>
    public void Flush(object data)
    {
        try
        {
            _threadDispatcher.Unlock();
            _threadDispatcher.Clear();
        }
        finally
        {
            _threadDispatcher.Lock();
        }
    }

    /// <summary>
    /// Removes the glyph of the item from the used set.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="sourceDocument">The item arguments.</param>
    public void Report(object data, ItemEventArgs sourceDocument)
    {
        try
        {
            _threadDispatcher.Unlock();
            _threadDispatcher.Remove(GetGlyphIndex(sourceDocument.Element));
        }
        finally
        {
            _threadDispatcher.Lock();
        }
    }

    /// <summary>
    /// Adds the glyph of the item to the used set.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="sourceDocument">The item arguments.</param>
    public void Redraw(object data, ItemEventArgs sourceDocument)
    {
        try
        {
            _threadDispatcher.Unlock();
            _threadDispatcher.Add(GetGlyphIndex(sourceDocument.Element));
        }
        finally
        {
            _threadDispatcher.Lock();
        }
    }

    void IItemReporter.Report(object data, ItemEventArgs document)
    {
        this.Redraw(data, document);
    }

    #endregion
}
