/*
 * Exposes a graphics state through the GraphicsObjectStyle members by forwarding each one to the
 * state object held by LayerBase, reached through the private Style property. Getters read
 * straight from that state. Each setter first stores the value there and then calls
 * OnPropertyChanged with a name taken from PdfNamedAction.b, so handlers that read the property
 * back see the new value. Transform and SoftMask can only be read here. Clone copies the state
 * through the state's own Clone and wraps the copy in a new proxy.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System.Drawing;

internal sealed class GraphicsStateProxy : LayerBase, GraphicsObjectStyle
{
    /// <summary>
    /// Starts from a new LayerGraphicsState for the given layer type.
    /// </summary>
    public GraphicsStateProxy(LayerType layerType)
        : base(new LayerGraphicsState(layerType))
    {
    }

    /// <summary>
    /// Hands the given style to the base as its state instead of creating one.
    /// </summary>
    public GraphicsStateProxy(GraphicsObjectStyle style)
        : base(style)
    {
    }

    public Matrix2 Transform
    {
        // There is no setter, so the transform can only be changed on the underlying state itself.
        get { return this.Style.Transform; }
    }

    public RenderingIntents RenderingIntent
    {
        get { return this.Style.RenderingIntent; }
        set
        {
            // The index selects the property name sent with the change notification. The value is
            // stored before the notification so that handlers see the updated state.
            int a = 5;

            this.Style.RenderingIntent = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public BlendModes BlendMode
    {
        get { return this.Style.BlendMode; }
        set
        {
            int a = 1;

            this.Style.BlendMode = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public double Opacity
    {
        get { return this.Style.Opacity; }
        set
        {
            int a = 19;

            this.Style.Opacity = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public LineCap LineCap
    {
        get { return this.Style.LineCap; }
        set
        {
            int a = 9;

            this.Style.LineCap = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public LineJoin LineJoin
    {
        get { return this.Style.LineJoin; }
        set
        {
            int a = 7;

            this.Style.LineJoin = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public float[] DashPattern
    {
        // The array is returned as stored, so changing its elements through this getter bypasses
        // the setter and raises no notification.
        get { return this.Style.DashPattern; }
        set
        {
            int a = 16;

            this.Style.DashPattern = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public float LineWidth
    {
        get { return this.Style.LineWidth; }
        set
        {
            int a = 16;

            this.Style.LineWidth = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public float MiterLimit
    {
        get { return this.Style.MiterLimit; }
        set
        {
            int a = 11;

            this.Style.MiterLimit = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public bool Knockout
    {
        get { return this.Style.Knockout; }
        set
        {
            int a = 6;

            this.Style.Knockout = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public float Flatness
    {
        get { return this.Style.Flatness; }
        set
        {
            int a = 17;

            this.Style.Flatness = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public float Smoothness
    {
        get { return this.Style.Smoothness; }
        set
        {
            int a = 18;

            this.Style.Smoothness = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public SoftMask SoftMask
    {
        // There is no setter; the soft mask is only read from the state.
        get { return this.Style.SoftMask; }
    }

    public PdfGraphicsContext ShadingPattern
    {
        get { return this.Style.ShadingPattern; }
        set
        {
            int a = 4;

            this.Style.ShadingPattern = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public FontReference Font
    {
        get { return this.Style.Font; }
        set
        {
            int a = 13;

            this.Style.Font = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public FontReference Clip
    {
        get { return this.Style.Clip; }
        set
        {
            int a = 1;

            this.Style.Clip = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public IColorSpace ColorSpace
    {
        get { return this.Style.ColorSpace; }
        set
        {
            int a = 0;

            this.Style.ColorSpace = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public IColorSpace StrokeColorSpace
    {
        get { return this.Style.StrokeColorSpace; }
        set
        {
            int a = 16;

            this.Style.StrokeColorSpace = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public HalftoneScreen Halftone
    {
        get { return this.Style.Halftone; }
        set
        {
            int a = 5;

            this.Style.Halftone = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    public Brush Fill
    {
        get { return this.Style.Fill; }
        set
        {
            int a = 14;

            this.Style.Fill = value;

            this.OnPropertyChanged(PdfNamedAction.b("", a));
        }
    }

    private GraphicsObjectStyle Style
    {
        // The cast runs on every access, so the proxy keeps no copy of its own values; if GetState
        // returns an object that is not a GraphicsObjectStyle, every forwarding member throws
        // InvalidCastException.
        get { return (GraphicsObjectStyle)this.GetState(); }
    }

    public override object Clone()
    {
        // How deep the copy goes is decided by the state's Clone; the result becomes the state of
        // a new proxy through the style constructor.
        var style = (GraphicsObjectStyle)this.GetState().Clone();
        return new GraphicsStateProxy(style);
    }
}
