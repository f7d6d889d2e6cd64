/*
 * Exposes a layer's style values as properties that read from and write to the ILayerStyle state
 * held by LayerBase. Each setter writes the value into that state and then calls
 * OnPropertyChanged, so listeners hear of every change made through the proxy. Paint and Stroke
 * can only be read. Clone2 clones the style and wraps the copy in a new proxy.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class LayerProxy : LayerBase, ILayerStyle
{
    /// <summary>
    /// Starts the layer with a fresh LayerState for the given type.
    /// </summary>
    public LayerProxy(LayerType type)
        : base(new LayerState(type))
    {
    }

    /// <summary>
    /// Uses an existing style as the layer's state; Clone2 relies on this constructor.
    /// </summary>
    public LayerProxy(ILayerStyle style)
        : base(style)
    {
    }

    public double Width
    {
        get { return Style.Width; }
        set
        {
            // The state is updated before the change is announced, so a handler that reads the
            // property sees the new value.
            Style.Width = value;
            OnPropertyChanged("");
        }
    }

    public double Height
    {
        get { return Style.Height; }
        set
        {
            Style.Height = value;
            OnPropertyChanged("");
        }
    }

    public double LineWidth
    {
        get { return Style.LineWidth; }
        set
        {
            Style.LineWidth = value;
            OnPropertyChanged("");
        }
    }

    public Document2 Document
    {
        get { return Style.Document; }
        set
        {
            Style.Document = value;
            OnPropertyChanged("");
        }
    }

    public double FontSize
    {
        get { return Style.FontSize; }
        set
        {
            Style.FontSize = value;
            OnPropertyChanged("");
        }
    }

    public TextRenderingMode TextRenderingMode
    {
        get { return Style.TextRenderingMode; }
        set
        {
            Style.TextRenderingMode = value;
            OnPropertyChanged("");
        }
    }

    public double Opacity
    {
        get { return Style.Opacity; }
        set
        {
            Style.Opacity = value;
            OnPropertyChanged("");
        }
    }

    public double Rotation
    {
        get { return Style.Rotation; }
        set
        {
            Style.Rotation = value;
            OnPropertyChanged("");
        }
    }

    /// <summary>
    /// There is no setter, so the proxy never raises a change for Paint or Stroke.
    /// </summary>
    public LayerValue Paint
    {
        get { return Style.Paint; }
    }

    public LayerValue Stroke
    {
        get { return Style.Stroke; }
    }

    public object Tag
    {
        get { return Style.Tag; }
        set
        {
            Style.Tag = value;
            OnPropertyChanged("");
        }
    }

    private ILayerStyle Style
    {
        // The cast throws InvalidCastException if the base state is not an ILayerStyle.
        get { return (ILayerStyle)GetState(); }
    }

    public override object Clone2()
    {
        // The new proxy is built around whatever Style.Clone returns, not around the original
        // state.
        ILayerStyle clone = (ILayerStyle)Style.Clone();
        return new LayerProxy(clone);
    }
}
