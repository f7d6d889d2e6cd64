/*
 * Holds the display settings of a page renderer's scroller: font, foreground colour, wrap,
 * visibility and lock flags, sizes and a collection of child slots, all tied to the PageRenderer2
 * passed to the constructor. The font is built lazily on first read. The padding, spacing, margin
 * and column-width helpers all derive pixel sizes from that font's device height in points, so
 * each of them can trigger the lazy creation. Colour falls back to a palette value until a colour
 * is set explicitly. A full Dispose releases the held font and each child entry once, while the
 * finalizer only marks the object as disposed.
 */
using System;
using System.Drawing;

// The scroller of a page renderer (PageRenderer2.Scroller); named CellStyle6 in this file like the unrelated
// differential cell style (CellStyle6.cs), so it bears a name of its own.
internal partial class PageScroller : IScroller
{
    /// <summary>
    /// Owning renderer, read by the constructor, the default colour, the row height and the
    /// font-metric helpers.
    /// </summary>
    private PageRenderer2 sheet;
    private System.Drawing.Font font;
    /// <summary>
    /// While true, Color() ignores the stored colour field and returns a palette value instead.
    /// </summary>
    private Boolean useDefaultColor;
    private System.Drawing.Color color;
    private CanvasSurface formatter;
    private Boolean wordWrap;
    private Boolean visible;
    private Boolean wrapped;
    private Boolean locked;
    internal Rectangle Bounds;
    private SlotCollection children;

    internal PageRenderer2 Sheet()
    {
        return this.sheet;
    }

    private Size preferredSize = Size.Empty;

    /// <summary>
    /// 构造函数.
    /// </summary>
    internal PageScroller(PageRenderer2 value)
    {
        this.sheet = value;
        // Only the Color(value) setter clears this flag, and it overwrites the colour field at the
        // same time.
        this.useDefaultColor = true;
        this.color = value.ColorScheme().Palette().FromHex("00000000");
        // The formatter is created once here and handed out by both Formatter() and FormatInfo().
        this.formatter = new CanvasSurface(value, BarOrientation.Auto);
        this.wordWrap = true;
        this.visible = true;
        this.wrapped = true;
        this.locked = true;
        this.Bounds = Rectangle.Empty;
        // The child collection is bound to the same renderer as the scroller.
        this.children = new SlotCollection(
                 value);

    }
    /// <summary>
    /// 字体
    /// </summary>
    public System.Drawing.Font Font()
    {
        // On the first read the field is filled from the sheet's cell font and then replaced
        // through the setter with the default style's font, so the cached value after the first
        // call is the default style's font.
        if (this.font == null)
        {
            this.font = GeometryHelper2.CreateFont(this.sheet.CellFont());
            this.Font(this.Sheet().DefaultStyle().Font());
        }

        return this.font;
    }
    /// <summary>
    /// 字体
    /// </summary>
    public void Font(System.Drawing.Font value)
    {
        this.font = value;
    }
    /// <summary>
    /// 前景色
    /// </summary>
    public System.Drawing.Color Color()
    {
        // No member sets this flag back to true, so once a colour is set the palette fallback is
        // not used again.
        if (this.useDefaultColor)
        {
            if (this.Sheet().Scale() > 40)
            {
                return this.Sheet().ColorScheme().Palette().FromHex("00000040");
            }

            return this.Sheet().ColorScheme().Palette().FromHex("00000040");
        }

        return this.color;
    }

    /// <summary>
    /// 前景色
    /// </summary>
    public void Color(System.Drawing.Color value)
    {
        this.useDefaultColor = false;
        this.color = value;
    }

    internal CanvasSurface Formatter()
    {
        return this.formatter;
    }

    public CanvasView FormatInfo()
    {
        // Returns the same formatter object as Formatter(), typed as CanvasView.
        return this.formatter;

    }

    public Boolean WordWrap()
    {
        return this.wordWrap;
    }

    public void WordWrap(Boolean value)
    {
        this.wordWrap = value;
    }

    public Boolean Visible()
    {
        return this.visible;
    }

    public void Visible(Boolean value)
    {
        this.visible = value;
    }

    public Boolean Wrapped()
    {
        return this.wrapped;
    }

    public void Wrapped(Boolean value)
    {
        this.wrapped = value;
    }

    internal Int32 ScaledPadding()
    {
        // Font() creates the font on demand, so this returns 0 only if creation or the setter left
        // the font null.
        if (this.Font() == null)
        {
            return 0;
        }

        // A quarter of the font height in points, converted to pixels, with a floor of 4: a
        // 12-point height gives 3 points before conversion, and the floor applies whenever the
        // conversion yields less than 4.
        Int32 result = Math.Max(GeometryHelper2.ToPixels(this.FontScale() * 0.25F), 4);
        return result;
    }

    internal Int32 ScaledSpacing()
    {
        if (this.Font() == null)
        {
            return 0;
        }

        // Same scheme as ScaledPadding but with a fifth of the height, also floored at 4.
        Int32 result = Math.Max(GeometryHelper2.ToPixels(this.FontScale() * 0.2f), 4);
        return result;
    }

    internal Int32 ScaledMargin()
    {
        if (this.Font() == null)
        {
            return 0;
        }

        // Unlike padding and spacing, the margin has no lower bound.
        Int32 result = GeometryHelper2.ToPixels(this.FontScale() * 0.2f);
        return result;
    }

    internal Int32 RowHeight()
    {
        SegmentCollection vsMemberAttributeAttribute = this.sheet.Sheets();
        // The renderer's Sheets() collection decides whether the overlay's custom or default row
        // height is used.
        if ((vsMemberAttributeAttribute.HasCustomRowHeight() == false))
        {
            return this.sheet.OverlayAccess().DefaultRowHeight();
        }
        else
        {

            return this.sheet.OverlayAccess().CustomRowHeight();
        }
    }

    internal Int32 ColumnWidth()
    {
        Single suspensefloatappiness = 0F;
        if ((this.Font() == null))
        {
            return 0;
        }

        // Fonts with a Size of 6 or less get the wider 0.6 factor: with a FontScale of 20 this
        // gives 12 points, while a larger font gives 9.3, both before pixel conversion and the
        // floor of 3.
        if ((this.Font().Size <= 6F))
        {
            suspensefloatappiness = 0.6F;
        }
        else
        {
            suspensefloatappiness = 0.465F;
        }
        Int32 result = Math.Max(GeometryHelper2.ToPixels(this.FontScale() * suspensefloatappiness), 3);
        return result;
    }

    public Boolean Locked()
    {
        return this.locked;
    }

    public void Locked(Boolean value)
    {
        this.locked = value;
    }

    internal float FontScale()
    {
        // Measures the current font's height through the renderer's device metrics and converts it
        // to points, and every scaled size above is built on this value.
        return GeometryHelper2.ToPoints(this.Sheet().Device().Metrics().Height(this.Font()));
    }

    internal Size PreferredSize()
    {
        return this.preferredSize;
    }

    internal void PreferredSize(Size value)
    {
        this.preferredSize = value;
    }

    internal Int32 Indent()
    {
        return this.indent;
    }

    internal void Indent(Int32 value)
    {
        this.indent = value;
    }

    internal Int32 Padding()
    {
        return this.padding;
    }

    internal void Padding(Int32 value)
    {
        this.padding = value;
    }

    internal SlotCollection Children()
    {
        return children;
    }

    private Int32 indent;

    private Int32 padding;

    private bool disposed;

    ~PageScroller()
    {
        // The finalizer passes false, so it only sets the disposed flag and leaves the font and
        // children alone, since other finalizable objects may already be finalized.
        this.Dispose(false);
    }

    public void Dispose()
    {
        this.Dispose(true);
        // After a full dispose, finalization is suppressed so the finalizer does not run a second
        // pass.
        System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(Boolean disposing)
    {
        // The disposed flag turns repeated calls into no-ops.
        if ((this.disposed == false))
        {
            if (disposing)
            {
                if (this.font != null)
                {
                    this.font.Dispose();
                }

                if ((this.children != null))
                {
                    // Manual enumeration mirrors foreach: the enumerator is disposed in the
                    // finally block if it implements IDisposable.
                    System.Collections.IEnumerator enumerator = this.children.GetEnumerator();
                    try
                    {
                        // Each child is cast to ColumnEntry, so a child of any other type throws
                        // InvalidCastException here.
                        while (enumerator.MoveNext())
                        {

                            ((ColumnEntry)(enumerator.Current)).Dispose();
                        }
                    }
                    finally
                    {
                        System.IDisposable disposable = enumerator as System.IDisposable;
                        if ((disposable != null))
                        {
                            disposable.Dispose();
                        }

                    }
                }
            }

            this.disposed = true;
        }
    }
}
