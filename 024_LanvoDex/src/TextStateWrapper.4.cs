/*
 * Wraps an ITextState, forwarding every property read and write to the wrapped state. Each setter
 * raises the base class's change notification after writing, so listeners hear about edits made
 * through the wrapper. The wrapped object is reached only through GetInner, cast back to
 * ITextState.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

/// <summary>
/// Edits made directly on the inner state, bypassing the wrapper, raise no notification.
/// </summary>
internal sealed class TextStateWrapper : NotifyingWrapper, ITextState
{
    public TextStateWrapper(LayerType layerType) : base(new TextState(layerType))
    {
    }

    public TextStateWrapper(ITextState state) : base(state)
    {
    }

    public double CharacterSpacing
    {
        get
        {
            return InnerState.CharacterSpacing;
        }
        set
        {
            InnerState.CharacterSpacing = value;
            // Every setter writes first and notifies afterwards, so handlers read the new value.
            OnPropertyChanged("");
        }
    }

    public double WordSpacing
    {
        get
        {
            return InnerState.WordSpacing;
        }
        set
        {
            InnerState.WordSpacing = value;
            OnPropertyChanged("");
        }
    }

    public double HorizontalScaling
    {
        get
        {
            return InnerState.HorizontalScaling;
        }
        set
        {
            InnerState.HorizontalScaling = value;
            OnPropertyChanged("");
        }
    }

    public TextMatrix Matrix
    {
        get
        {
            return InnerState.Matrix;
        }
        set
        {
            InnerState.Matrix = value;
            OnPropertyChanged("");
        }
    }

    public double FontSize
    {
        get
        {
            return InnerState.FontSize;
        }
        set
        {
            InnerState.FontSize = value;
            OnPropertyChanged("");
        }
    }

    public TextRenderingMode RenderingMode
    {
        get
        {
            return InnerState.RenderingMode;
        }
        set
        {
            InnerState.RenderingMode = value;
            OnPropertyChanged("");
        }
    }

    public double TextSlant
    {
        get
        {
            return InnerState.TextSlant;
        }
        set
        {
            InnerState.TextSlant = value;
            OnPropertyChanged("");
        }
    }

    public double TextAngle
    {
        get
        {
            return InnerState.TextAngle;
        }
        set
        {
            InnerState.TextAngle = value;
            OnPropertyChanged("");
        }
    }

    /// <summary>
    /// Font and Brush have no setter here, so the wrapper never raises a notification for them.
    /// </summary>
    public GraphicsResource Font
    {
        get
        {
            return InnerState.Font;
        }
    }

    public GraphicsResource Brush
    {
        get
        {
            return InnerState.Brush;
        }
    }

    public object Tag
    {
        get
        {
            return InnerState.Tag;
        }
        set
        {
            InnerState.Tag = value;
            OnPropertyChanged("");
        }
    }

    private ITextState InnerState
    {
        get
        {
            return (ITextState)GetInner();
        }
    }

    /// <summary>
    /// Clones the wrapped state and wraps the copy in a new wrapper. The new wrapper does not share
    /// the original wrapper's inner object.
    /// </summary>
    public override object Clone2()
    {
        ITextState state = (ITextState)InnerState.Clone();
        return new TextStateWrapper(state);
    }
}
