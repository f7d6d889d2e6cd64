/// <summary>
/// Wraps an ITextState and forwards each property to it. Getters return the inner value, and each
/// setter writes the inner state and then calls plu with a string argument. InnerState casts plt()
/// to ITextState; the constructors hand the base either a new ViewLayerState for a layer type or an
/// existing state. Leading, Matrix and InverseMatrix are read-only here, and Rise is write-only.
/// Clone2 clones the inner state and wraps the result in a new LayerTextState.
/// </summary>
internal sealed class LayerTextState : TextStateBase, ITextState
{
    public LayerTextState(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(new ViewLayerState(layerType))
    {
    }

    public LayerTextState(ITextState state) : base(state)
    {
    }

    public double HorizontalScale
    {
        get
        {
            return InnerState.HorizontalScale;
        }
        set
        {
            InnerState.HorizontalScale = value;
            plu(LanvoDex.Actions.PdfNamedAction.b("", 5));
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
            plu(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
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
            plu(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
    }

    public FontInfo TextMatrix
    {
        get
        {
            return InnerState.TextMatrix;
        }
        set
        {
            InnerState.TextMatrix = value;
            plu(LanvoDex.Actions.PdfNamedAction.b("", 0));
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
            plu(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
    }

    public double Rise
    {
        set
        {
            InnerState.Rise = value;
            plu(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderingMode
    {
        get
        {
            return InnerState.RenderingMode;
        }
        set
        {
            InnerState.RenderingMode = value;
            plu(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
    }

    public double Leading
    {
        get
        {
            return InnerState.Leading;
        }
    }

    public double Kerning
    {
        get
        {
            return InnerState.Kerning;
        }
        set
        {
            InnerState.Kerning = value;
            plu(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
    }

    public AffineMatrix Matrix
    {
        get
        {
            return InnerState.Matrix;
        }
    }

    public AffineMatrix InverseMatrix
    {
        get
        {
            return InnerState.InverseMatrix;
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
            plu(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
    }

    private ITextState InnerState
    {
        get
        {
            return ((ITextState) plt());
        }
    }

    public override object Clone2()
    {
        ITextState state = (ITextState) InnerState.Clone();
        return new LayerTextState(state);
    }
}
