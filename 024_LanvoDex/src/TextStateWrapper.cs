/// <summary>
/// Wraps a GraphicsState2 held by the ChainedFilter base. Every getter forwards to that inner
/// state, and every setter first forwards the value and then calls NotifyChanged with a key built
/// by PdfNamedAction.b, so the notice always follows the inner update. The inner state is either a
/// new LayerTextState for the given layer type or the state passed in. InnerState casts GetInner()
/// on each access, so an inner object of another type throws at that cast. Clone3 clones the inner
/// state and wraps the clone in a new TextStateWrapper.
/// </summary>
internal sealed class TextStateWrapper : ChainedFilter, GraphicsState2
{
    public TextStateWrapper(
        LanvoDex.General.Render.ViewLayer.LayerType layerType
    ) : base(
        new LayerTextState(layerType)
    )
    {
    }

    public TextStateWrapper(
        GraphicsState2 innerState
    ) : base(
        innerState
    )
    {
    }

    public double CharacterSpacing()
    {
        return this.InnerState.CharacterSpacing();
    }

    public void CharacterSpacing(double value)
    {
        this.InnerState.CharacterSpacing(value);
        this.NotifyChanged(
            LanvoDex.Actions.PdfNamedAction.b(
                "",
                0x10
            )
        );
    }

    public double WordSpacing()
    {
        return this.InnerState.WordSpacing();
    }

    public void WordSpacing(double value)
    {
        this.InnerState.WordSpacing(value);
        this.NotifyChanged(
            LanvoDex.Actions.PdfNamedAction.b(
                "",
                0x11
            )
        );
    }

    public double HorizontalScaling()
    {
        return this.InnerState.HorizontalScaling();
    }

    public void HorizontalScaling(double value)
    {
        this.InnerState.HorizontalScaling(value);
        this.NotifyChanged(
            LanvoDex.Actions.PdfNamedAction.b(
                "",
                0x11
            )
        );
    }

    public ContentStream4 Font()
    {
        return this.InnerState.Font();
    }

    public void Font(ContentStream4 value)
    {
        this.InnerState.Font(value);
        this.NotifyChanged(
            LanvoDex.Actions.PdfNamedAction.b(
                "",
                0x05
            )
        );
    }

    public double Leading()
    {
        return this.InnerState.Leading();
    }

    public void FontSize(double value)
    {
        this.InnerState.FontSize(value);
        this.NotifyChanged(
            LanvoDex.Actions.PdfNamedAction.b(
                "",
                0x0b
            )
        );
    }

    public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderingMode()
    {
        return this.InnerState.RenderingMode();
    }

    public void RenderingMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value)
    {
        this.InnerState.RenderingMode(value);
        this.NotifyChanged(
            LanvoDex.Actions.PdfNamedAction.b(
                "",
                0x0c
            )
        );
    }

    public double TextRise()
    {
        return this.InnerState.TextRise();
    }

    public void Leading(double value)
    {
        this.InnerState.Leading(value);
        this.NotifyChanged(
            LanvoDex.Actions.PdfNamedAction.b(
                "",
                0x0a
            )
        );
    }

    public double Ascent()
    {
        return this.InnerState.Ascent();
    }

    public void Rise(double value)
    {
        this.InnerState.Rise(value);
        this.NotifyChanged(
            LanvoDex.Actions.PdfNamedAction.b(
                "",
                0x07
            )
        );
    }

    public IMatrixTransform TransformMatrix()
    {
        return this.InnerState.TransformMatrix();
    }

    public IMatrixTransform InverseTransformMatrix()
    {
        return this.InnerState.InverseTransformMatrix();
    }

    public object Tag()
    {
        return this.InnerState.Tag();
    }

    public void Tag(object value)
    {
        this.InnerState.Tag(value);

        this.NotifyChanged(
            LanvoDex.Actions.PdfNamedAction.b(
                "",
                0x13
            )
        );
    }

    private GraphicsState2 InnerState
    {
        get
        {
            return (GraphicsState2)(object)this.GetInner();
        }
    }

    public override object Clone3()
    {
        var clone = (GraphicsState2)this.InnerState.Clone();

        return new TextStateWrapper(clone);
    }
}
