/// <summary>
/// Wraps an inner ITextState, obtained from the base class and cast on each access, and forwards
/// every property to it. Each setter writes through to the inner state and then calls
/// OnPropertyChanged with an empty name, so a change to any one setting is reported the same way.
/// Some values can only be written (Leading, HorizontalScale) and some only read, so the proxy
/// shows a narrower surface than the state it holds. One constructor creates a fresh ViewLayerState
/// for a layer type, and the other wraps an existing state. Clone2 clones the inner state and wraps
/// that copy in a new proxy, so later setters on the copy do not go through the original proxy.
/// </summary>
internal sealed class TextStateProxy : TextStateBase, ITextState
{
    public TextStateProxy(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(new ViewLayerState(layerType))
    {
    }

    public TextStateProxy(ITextState state) : base(state)
    {
    }

    public double FontSize
    {
        get
        {
            return State.FontSize;
        }
        set
        {
            State.FontSize = value;
            OnPropertyChanged("");
        }
    }

    public double CharacterSpacing
    {
        get
        {
            return State.CharacterSpacing;
        }
        set
        {
            State.CharacterSpacing = value;
            OnPropertyChanged("");
        }
    }

    public double WordSpacing
    {
        get
        {
            return State.WordSpacing;
        }
        set
        {
            State.WordSpacing = value;
            OnPropertyChanged("");
        }
    }

    public Matrix2D TextMatrix
    {
        get
        {
            return State.TextMatrix;
        }
        set
        {
            State.TextMatrix = value;
            OnPropertyChanged("");
        }
    }

    public double Rise
    {
        get
        {
            return State.Rise;
        }
        set
        {
            State.Rise = value;
            OnPropertyChanged("");
        }
    }

    public double Leading
    {
        set
        {
            State.Leading = value;
            OnPropertyChanged("");
        }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderingMode
    {
        get
        {
            return State.RenderingMode;
        }
        set
        {
            State.RenderingMode = value;
            OnPropertyChanged("");
        }
    }

    public double TextHeight
    {
        get
        {
            return State.TextHeight;
        }
    }

    public double ScaleFactor
    {
        get
        {
            return State.ScaleFactor;
        }
    }

    public double HorizontalScale
    {
        set
        {
            State.HorizontalScale = value;
            OnPropertyChanged("");
        }
    }

    public TextSpan LeadingSpan
    {
        get
        {
            return State.LeadingSpan;
        }
    }

    public TextSpan TrailingSpan
    {
        get
        {
            return State.TrailingSpan;
        }
    }

    public object Tag
    {
        get
        {
            return State.Tag;
        }
        set
        {
            State.Tag = value;
            OnPropertyChanged("");
        }
    }

    private ITextState State
    {
        get
        {
            return (ITextState)GetInnerState();
        }
    }

    public override object Clone2()
    {
        ITextState clonedState = (ITextState)State.Clone();
        return new TextStateProxy(clonedState);
    }
}
