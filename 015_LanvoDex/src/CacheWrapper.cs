/*
 * Wraps another DocumentFont: the family, text, style, name, Pen and Glyph getters forward to the
 * stored source, while the wrapper owns an ObservableItemList and a StringSet2. The constructor
 * registers the wrapper on that list for add, remove and clear events. Each event then updates the
 * set with the name ResolveEntryName derives from the element, so the set follows the list's
 * contents. FindGlyph reaches the base lookup only for values the list contains.
 */
using Spire.License;
using System;
using System.Data;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Forms;

internal partial class CacheWrapper : DocumentFont, IStyledElement, IItemAddedListener, IClearWatcher, IItemRemovedObserver
{
    private DocumentFont source;
    private ObservableItemList handlers;
    private StringSet2 entries;
    private bool sourceLoaded;
    private object syncRoot = new object();

    /// <summary>
    /// font must be non-null, because its Encoding is read for the base constructor before
    /// SetSource stores it.
    /// </summary>
    internal CacheWrapper(DocumentFont font) : base(font.Encoding())
    {
        SetSource(font);
        handlers = new ObservableItemList();
        handlers.Listeners.Add(this);
        handlers.Observers.AddObserver(this);
        handlers.Watchers.Add(this);
        entries = new StringSet2();
        // mtw runs once here, and each event handler below calls it in a finally block after its
        // change, so it follows every update, even one that throws.
        entries.mtw();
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
    public override LanvoDex.General.Paper.Font.Common.FontStyle Style()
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
        return handlers;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal StringSet2 GetPageBuffer()
    {
        return entries;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual ITextRun GetSourceState()
    {
        return LoadSource();
    }

    public override GlyphPage FindGlyph(ValueBase value)
    {
        // Values absent from the subscriber list give null instead of a base lookup.
        if (GetSubscribers().Contains(value))
        {
            return base.FindGlyph(value);
        }
        return null;
    }

    protected void SetSource(DocumentFont font)
    {
        source = font;
        sourceLoaded = true;
    }

    public void OnCleared(object sender)
    {
        try
        {
            entries.mtv();
            entries.mtu();
        }
        finally
        {
            entries.mtw();
        }
    }

    public void OnRemoved(object sender, ItemEventArgs e)
    {
        try
        {
            entries.mtv();
            entries.mts(ResolveEntryName((ValueBase)e.Element));
        }
        finally
        {
            entries.mtw();
        }
    }

    public void AppendEntry(object sender, ItemEventArgs e)
    {
        try
        {
            entries.mtv();
            entries.Add(ResolveEntryName((ValueBase)e.Element));
        }
        finally
        {
            entries.mtw();
        }
    }

    /// <summary>
    /// A ZeroValue is turned into a char and looked up in the source's glyph map, giving that
    /// glyph's name, or null when the result is not a NameValue. A NameValue gives its own name,
    /// and anything else gives the name of NameValue.Empty, so only the ZeroValue path can return
    /// null.
    /// </summary>
    internal string ResolveEntryName(ValueBase value)
    {
        ZeroValue code = value as ZeroValue;
        if (code != null)
        {
            NameValue glyphName = Glyph().GetGlyph((char)code.GetValue()) as NameValue;
            if (ValueBase.IsNotEqualTo(glyphName, null))
            {
                return glyphName.Name();
            }
            return null;
        }
        NameValue name = value as NameValue;
        if (ValueBase.IsNotEqualTo(name, null))
        {
            return name.Name();
        }
        return NameValue.Empty.Name();
    }

    /// <summary>
    /// The explicit interface members only forward to the public handlers, so both routes do the
    /// same work.
    /// </summary>
    void IItemAddedListener.Report(object sender, ItemEventArgs e)
    {
        AppendEntry(sender, e);
    }

    void IItemRemovedObserver.Report(object sender, ItemEventArgs e)
    {
        OnRemoved(sender, e);
    }

    void IClearWatcher.Report(object sender)
    {
        OnCleared(sender);
    }
}
