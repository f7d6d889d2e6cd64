internal partial class TextRenderState : LayerEntity, ITextState
{
    /// <summary>
    /// The constructor sets only wordSpacing, to 100. Both matrices are created lazily, on the
    /// first read through TextMatrix or LineMatrix.
    /// </summary>
    public TextRenderState(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(layerType)
    {
        wordSpacing = 100d;
    }

    /// <summary>
    /// The copy reads through the getters rather than the fields. Cloning therefore calls
    /// TextMatrix and LineMatrix, which create identity-valued matrices on this source object if
    /// they were still null. The layer type is carried over through GetLayerType.
    /// </summary>
    public override object Clone()
    {
        return new TextRenderState(GetLayerType())
        {
            textFont = TextFont(),
            horizontalScale = HorizontalScale(),
            wordSpacing = WordSpacing(),
            renderingMode = RenderingMode(),
            charSpacing = CharSpacing(),
            fontSize = FontSize(),
            leading = Leading(),
            rise = Rise(),
            textMatrix = TextMatrix().Inverse(),
            lineMatrix = LineMatrix().Inverse(),
            tag = Tag()
        };
    }

    /// <summary>
    /// Reset is empty, so calling it leaves every text state value unchanged.
    /// </summary>
    public override void Reset()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double CharSpacing()
    {
        return charSpacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCharacterSpacing(double value)
    {
        charSpacing = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double WordSpacing()
    {
        return wordSpacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWordSpacing(double value)
    {
        wordSpacing = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double HorizontalScale()
    {
        return horizontalScale;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHorizontalScale(double value)
    {
        horizontalScale = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ITextRun TextFont()
    {
        return textFont;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTextFont(ITextRun value)
    {
        textFont = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double FontSize()
    {
        return fontSize;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTextRise(double value)
    {
        // Stores into fontSize, so this changes what FontSize returns, not Rise.
        fontSize = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderingMode()
    {
        return renderingMode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_RenderingMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value)
    {
        renderingMode = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Leading()
    {
        return leading;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLeading(double value)
    {
        leading = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Rise()
    {
        return rise;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWordScale(double value)
    {
        // Stores into rise, the value that Rise returns.
        rise = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ITransformMatrix TextMatrix()
    {
        // A missing matrix is created on first read from (1, 0, 0, 1, 0, 0) for this state's layer
        // type and then kept, so later reads return the same instance.
        if (textMatrix == null)
            textMatrix = LayerFactory.CreateGeometryFromValues(1f, 0f, 0f, 1f, 0f, 0f, GetLayerType());
        return textMatrix;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ITransformMatrix LineMatrix()
    {
        if (lineMatrix == null)
            lineMatrix = LayerFactory.CreateGeometryFromValues(1f, 0f, 0f, 1f, 0f, 0f, GetLayerType());
        return lineMatrix;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object Tag()
    {
        return tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Payload(object value)
    {
        // Stores into tag, the value that Tag returns and Clone copies.
        tag = value;
    }

    /// <summary>
    /// Starts from (HorizontalScale*WordSpacing, 0, 0, HorizontalScale, 0, Leading), then
    /// multiplies by TextMatrix and then by the caller's matrix. The order matters because matrix
    /// products do not commute. With a scale of 1 and the default word spacing of 100, the first
    /// value is 100 and the fourth is 1.
    /// </summary>
    public ITransformMatrix BuildTextMatrix(ITransformMatrix matrix)
    {
        // Each double is cast to float here, so values beyond float precision are rounded.
        ITransformMatrix result = LayerFactory.CreateGeometryFromValues((float)(HorizontalScale() * WordSpacing()), 0f, 0f, (float)HorizontalScale(), 0f, (float)Leading(), GetLayerType());
        // The return value of Multiply is not used, so result is returned in whatever state these
        // two calls leave it.
        result.Multiply(TextMatrix());
        result.Multiply(matrix);
        return result;
    }
}
