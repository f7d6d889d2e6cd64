/*
 * Wraps a PageRenderer built from a context, a source and options, together with page settings:
 * title, page number, two alignments and an effect list. The constructor clears the border style
 * on two renderer parts and centres both alignments. Dispose releases the renderer once, and later
 * calls do nothing.
 */
using System;
using System.Drawing.Imaging;

internal class PageDocument : DisposableBase
{
    private PageRenderer renderer;
    private int pageNumber;
    private string title;
    private TextAlignment primaryStyle;
    private TextAlignment secondaryStyle;
    private DisposableList effects;
    internal bool autoNumbering = true;
    private bool disposed = false;
    internal PageDocument(PlotContext context, object source, LayoutOptions options)
    {
        renderer = new PageRenderer(context, source, options);
        pageNumber = 0;
        title = "";
        renderer.GetTextFrame().xvs(BorderStyle7.None);
        primaryStyle = TextAlignment.Center;
        secondaryStyle = TextAlignment.Center;
        renderer.__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c(BorderStyle7.None);
        effects = new DisposableList();
    }
    internal PageRenderer Renderer
    {
        get
        {
            return renderer;
        }
    }
    public IRenderHost Host
    {
        get
        {
            return renderer;
        }
    }
    public int PageNumber
    {
        get
        {
            return pageNumber;
        }
        set
        {
            pageNumber = value;
            // An explicit page number switches off auto numbering; only writing the internal field
            // turns it back on.
            autoNumbering = false;
        }
    }
    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }
    public TextAlignment PrimaryStyle
    {
        get
        {
            return primaryStyle;
        }
        set
        {
            primaryStyle = value;
        }
    }
    public TextAlignment SecondaryStyle
    {
        get
        {
            return secondaryStyle;
        }
        set
        {
            secondaryStyle = value;
        }
    }
    public EffectList Effects
    {
        get
        {
            // Returns the live list, so changes made by callers affect this page.
            return effects;
        }
    }
    internal bool HasPages
    {
        get
        {
            // True whenever the effect list holds at least one entry.
            return effects.Count > 0;
        }
    }
    internal bool IsTitleBlank
    {
        get
        {
            // Returns true only when the title is non-null and non-empty.
            if (title != null)
            {
                if (title.Length > 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
    ~PageDocument()
    {
        // The finalizer passes false, so the renderer is not touched while the object is being
        // finalized.
        ReleaseResources(false);
    }
    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
    protected virtual void ReleaseResources(bool disposing)
    {
        if (!disposed)
        {
            // The renderer is disposed only on an explicit Dispose call.
            if (disposing)
            {
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            }
            disposed = true;
        }
    }
}
