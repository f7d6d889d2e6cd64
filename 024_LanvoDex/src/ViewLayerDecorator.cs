/*
 * Wraps another view layer, forwarding each property to it and raising a change notification after
 * each setter stores its value. A decorator is built either around a new LayerSource for a given
 * layer type or around an existing layer. Clone2 wraps the inner layer's clone in a fresh
 * decorator.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class ViewLayerDecorator : ViewLayerBase, IViewLayer
{
    public ViewLayerDecorator(LayerType layerType) : base(new LayerSource(layerType))
    {
    }

    public ViewLayerDecorator(IViewLayer layer) : base(layer)
    {
    }

    public double LineWidth
    {
        get { return Inner.LineWidth; }
        set
        {
            // The value is stored on the inner layer before the notification is raised, so
            // listeners already read the new width. The other setters follow the same order.
            Inner.LineWidth = value;
            RaiseChanged(PdfNamedAction.b("", 19));
        }
    }

    public double WordSpacing
    {
        get { return Inner.WordSpacing; }
        set
        {
            Inner.WordSpacing = value;
            RaiseChanged(PdfNamedAction.b("", 0));
        }
    }

    public double CharacterSpacing
    {
        get { return Inner.CharacterSpacing; }
        set
        {
            Inner.CharacterSpacing = value;
            RaiseChanged(PdfNamedAction.b("", 16));
        }
    }

    /// <summary>
    /// Font can only be read here, and FontResource and FontSize can only be written, so a size set
    /// through this wrapper cannot be read back from it.
    /// </summary>
    public FontHandle Font
    {
        get { return Inner.Font; }
    }

    public FontHandle FontResource
    {
        set
        {
            Inner.FontResource = value;
            RaiseChanged(PdfNamedAction.b("", 14));
        }
    }

    public double FontSize
    {
        set
        {
            Inner.FontSize = value;
            RaiseChanged(PdfNamedAction.b("", 11));
        }
    }

    public double HorizontalScaling
    {
        get { return Inner.HorizontalScaling; }
        set
        {
            Inner.HorizontalScaling = value;
            RaiseChanged(PdfNamedAction.b("", 2));
        }
    }

    public TextRenderingMode TextRenderMode
    {
        get { return Inner.TextRenderMode; }
        set
        {
            Inner.TextRenderMode = value;
            RaiseChanged(PdfNamedAction.b("", 11));
        }
    }

    public double TextRise
    {
        get { return Inner.TextRise; }
        set
        {
            Inner.TextRise = value;
            RaiseChanged(PdfNamedAction.b("", 13));
        }
    }

    public double Kerning
    {
        get { return Inner.Kerning; }
    }

    public ColorSpace Pattern
    {
        get { return Inner.Pattern; }
    }

    public ColorSpace Shading
    {
        get { return Inner.Shading; }
    }

    public object Tag
    {
        get { return Inner.Tag; }
        set
        {
            Inner.Tag = value;
            RaiseChanged(PdfNamedAction.b("", 9));
        }
    }

    /// <summary>
    /// The wrapped object is cast on every access, so anything other than an IViewLayer throws
    /// InvalidCastException at the first property use.
    /// </summary>
    private IViewLayer Inner
    {
        get { return (IViewLayer)GetWrapped(); }
    }

    /// <summary>
    /// The copy is a new decorator around whatever Inner.Clone returns, not around this decorator's
    /// inner instance.
    /// </summary>
    public override object Clone2()
    {
        IViewLayer clone = (IViewLayer)Inner.Clone();
        return new ViewLayerDecorator(clone);
    }
}
