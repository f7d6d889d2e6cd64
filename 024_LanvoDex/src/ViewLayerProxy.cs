/*
 * Wraps an ILayerState and forwards each text-state property to it, raising a property-changed
 * notification with a key from PdfNamedAction.GetString after every set. The wrapped state comes
 * from the base class through GetInner, either created for a layer type or passed in. Duplicate
 * clones that state and wraps the clone in a new proxy. Several properties are get-only or
 * set-only here, so they expose just one direction of the wrapped value.
 */
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.Actions;


internal sealed class ViewLayerProxy : ViewLayerBase, ILayerState
{
    /// <summary>
    /// Builds a new LayerStateImpl for the given layer type as the wrapped state.
    /// </summary>
    public ViewLayerProxy(LayerType layerType) : base(new LayerStateImpl(layerType))
    {
    }

    /// <summary>
    /// Wraps the given state; Duplicate passes its clone through this constructor.
    /// </summary>
    public ViewLayerProxy(ILayerState state) : base(state)
    {
    }

    public double CharacterSpacing
    {
        get
        {
            return Inner.CharacterSpacing;
        }
        set
        {
            // The wrapped state is written before the notification, so handlers that read the
            // getter see the new value.
            Inner.CharacterSpacing = value;
            OnPropertyChanged(PdfNamedAction.GetString(string.Empty, 18));
        }
    }

    public double WordSpacing
    {
        get
        {
            return Inner.WordSpacing;
        }
        set
        {
            Inner.WordSpacing = value;
            OnPropertyChanged(PdfNamedAction.GetString(string.Empty, 15));
        }
    }

    public double HorizontalScaling
    {
        get
        {
            return Inner.HorizontalScaling;
        }
        set
        {
            Inner.HorizontalScaling = value;
            OnPropertyChanged(PdfNamedAction.GetString(string.Empty, 11));
        }
    }

    public FontResource FontResource
    {
        get
        {
            return Inner.FontResource;
        }
        set
        {
            Inner.FontResource = value;
            OnPropertyChanged(PdfNamedAction.GetString(string.Empty, 13));
        }
    }

    public double Rise
    {
        get
        {
            return Inner.Rise;
        }
        set
        {
            Inner.Rise = value;
            OnPropertyChanged(PdfNamedAction.GetString(string.Empty, 10));
        }
    }

    /// <summary>
    /// Set-only: the wrapped Leading value cannot be read back through this proxy.
    /// </summary>
    public double Leading
    {
        set
        {
            Inner.Leading = value;
            OnPropertyChanged(PdfNamedAction.GetString(string.Empty, 14));
        }
    }

    public TextRenderingMode RenderingMode
    {
        get
        {
            return Inner.RenderingMode;
        }
        set
        {
            Inner.RenderingMode = value;
            OnPropertyChanged(PdfNamedAction.GetString(string.Empty, 9));
        }
    }

    /// <summary>
    /// Get-only, so TextRise is changed through the wrapped state rather than this proxy.
    /// </summary>
    public double TextRise
    {
        get
        {
            return Inner.TextRise;
        }
    }

    public double FontSize
    {
        get
        {
            return Inner.FontSize;
        }
    }

    public double RenderingModeValue
    {
        set
        {
            Inner.RenderingModeValue = value;
            OnPropertyChanged(PdfNamedAction.GetString(string.Empty, 15));
        }
    }

    public PdfValue FillColor
    {
        get
        {
            return Inner.FillColor;
        }
    }

    public PdfValue StrokeColor
    {
        get
        {
            return Inner.StrokeColor;
        }
    }

    public object State
    {
        get
        {
            return Inner.State;
        }
        set
        {
            Inner.State = value;
            OnPropertyChanged(PdfNamedAction.GetString(string.Empty, 18));
        }
    }

    /// <summary>
    /// Casts the base's inner object on each access, which throws InvalidCastException if that
    /// object is not an ILayerState.
    /// </summary>
    private ILayerState Inner
    {
        get
        {
            return (ILayerState)GetInner();
        }
    }

    public override object Duplicate()
    {
        // The new proxy wraps the cloned state instead of this proxy's state object.
        ILayerState state = (ILayerState)Inner.Clone();
        return new ViewLayerProxy(state);
    }
}
