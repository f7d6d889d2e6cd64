/// <summary>
/// Presents one string, with its EMF+ string format, brush and font, to the text layout through
/// several interfaces at once. Most members return this same object, so one instance serves as item
/// container, anchor provider, layout, resource and render context. Format alignment values become
/// horizontal alignment and vertical anchoring unless ignoreAlignment is set, margins scale format
/// values by the font, and spacing and indent are fixed.
/// </summary>
internal class TextElement3 : IItemContainer, ITextAnchorProvider, IMeasurable, ITextLayout, IResourceNamed, IRenderContext
{
    private readonly BrushElement brush;

    private readonly FontDescriptor2 font;

    private readonly TextFormat2 format;

    /// <summary>
    /// When true, both alignment mappings skip the format and return Top and Left.
    /// </summary>
    private readonly bool ignoreAlignment;

    private readonly string text;

    /// <summary>
    /// Created once from format.akwn() and returned by every State() call.
    /// </summary>
    private readonly FontWrapper fontWrapper;

    public TextElement3(string text, TextFormat2 format, BrushElement brush, FontDescriptor2 font, bool ignoreAlignment)
    {
        this.text = text;
        this.format = format;
        this.brush = brush;
        this.font = font;
        this.ignoreAlignment = ignoreAlignment;
        // format must be non-null here, since akwn() is called on it during construction.
        fontWrapper = new FontWrapper(format.akwn());
    }

    [System.Runtime.CompilerServices.SpecialName]
    ITextAnchorProvider IItemContainer.AnchorProvider()
    {
        return this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType ITextAnchorProvider.GetAnchoring()
    {
        // Anchoring reads akwk() from the format while horizontal alignment reads akwi(), so the
        // two axes come from separate format values.
        return ToAnchoring(format.akwk());
    }

    /// <summary>
    /// Maps Near, Center and Far to Top, Center and Bottom; any other value falls back to Top, the
    /// same result as ignoreAlignment.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType ToAnchoring(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment alignment)
    {
        if (ignoreAlignment)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
        }

        switch (alignment)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Near:
                return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Center:
                return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Center;
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Far:
                return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Bottom;
            default:
                return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    ITextLayout IMeasurable.Layout()
    {
        return this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment ITextLayout.GetAlignment()
    {
        return ToAlignment(format.akwi());
    }

    [System.Runtime.CompilerServices.SpecialName]
    double ITextLayout.Indent()
    {
        return 0d;
    }

    [System.Runtime.CompilerServices.SpecialName]
    double ITextLayout.TrailingMargin()
    {
        // Trailing margin is akwm() times font.zal(); for example 0.5 and 12 give 6.
        return format.akwm() * font.zal();
    }

    [System.Runtime.CompilerServices.SpecialName]
    double ITextLayout.LeadingMargin()
    {
        // Leading margin uses akwl() the same way, so a factor of zero gives no margin whatever
        // the font.
        return format.akwl() * font.zal();
    }

    [System.Runtime.CompilerServices.SpecialName]
    IMeasureVisitor ITextLayout.LineSpacing()
    {
        // Line spacing is a fixed scale of 1 and the spaces before and after are fixed at 0, so
        // the format has no say in vertical spacing.
        return new ScaledMeasure(1d);
    }

    [System.Runtime.CompilerServices.SpecialName]
    IMeasureVisitor ITextLayout.SpaceBefore()
    {
        return new ScaledMeasure(0d);
    }

    [System.Runtime.CompilerServices.SpecialName]
    IMeasureVisitor ITextLayout.SpaceAfter()
    {
        return new ScaledMeasure(0d);
    }

    /// <summary>
    /// Horizontal counterpart of ToAnchoring: Near, Center and Far become Left, Center and Right,
    /// and unknown values become Left.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment ToAlignment(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment alignment)
    {
        if (ignoreAlignment)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Left;
        }

        switch (alignment)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Near:
                return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Left;
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Center:
                return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Center;
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Far:
                return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Right;
            default:
                return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Left;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    IRenderContext IContextProvider.GetAnchoring()
    {
        return this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    string IResourceNamed.GetItems()
    {
        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    IMetricProvider IRenderContext.State()
    {
        return fontWrapper;
    }

    [System.Runtime.CompilerServices.SpecialName]
    ArgbColor IRenderContext.ForeColor()
    {
        object brushObject = brush;
        // Only a ChildInfo brush supplies its colour through abaz(); any other brush type, or a
        // null brush since the is test fails on null, yields ArgbColor.abbx.
        if (!(brushObject is ChildInfo))
        {
            return ArgbColor.abbx;
        }

        return ((ChildInfo)brushObject).abaz();
    }

    [System.Runtime.CompilerServices.SpecialName]
    ArgbColor IRenderContext.End()
    {
        // Unlike ForeColor, this value does not depend on the brush.
        return ArgbColor.abhb;
    }

    [System.Runtime.CompilerServices.SpecialName]
    FontDescriptor2 IRenderContext.Font()
    {
        return font;
    }

    [System.Runtime.CompilerServices.SpecialName]
    System.Collections.ArrayList IMeasurable.GetItems()
    {
        // Each call builds a new one-element list holding this object, so a caller that changes
        // the list does not affect later calls.
        System.Collections.ArrayList items = new System.Collections.ArrayList(1);
        items.Add(this);
        return items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    System.Collections.ArrayList IItemContainer.GetItems()
    {
        System.Collections.ArrayList items = new System.Collections.ArrayList(1);
        items.Add(this);
        return items;
    }
}
