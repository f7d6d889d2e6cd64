/// <summary>
/// Cloneable, disposable text state with character and word spacing, horizontal scale, font,
/// rendering mode, leading, a text matrix, a line matrix and a free-form tag object. Several values
/// have both a reader and a setter, but the pairs are not symmetric: font size and rise are only
/// read, text rise and word scale are only written, and the two matrices have no setters. Transform
/// takes an ITransformMatrix and returns one; the contract does not say whether the argument is
/// changed or a new matrix is returned.
/// </summary>
internal interface ITextState : ICloneableDisposable
{
    [System.Runtime.CompilerServices.SpecialName]
    double CharSpacing();

    [System.Runtime.CompilerServices.SpecialName]
    void SetCharacterSpacing(double value);

    [System.Runtime.CompilerServices.SpecialName]
    double WordSpacing();

    [System.Runtime.CompilerServices.SpecialName]
    void SetWordSpacing(double value);

    [System.Runtime.CompilerServices.SpecialName]
    double HorizontalScale();

    [System.Runtime.CompilerServices.SpecialName]
    void SetHorizontalScale(double value);

    [System.Runtime.CompilerServices.SpecialName]
    ITextRun TextFont();

    [System.Runtime.CompilerServices.SpecialName]
    void SetTextFont(ITextRun font);

    [System.Runtime.CompilerServices.SpecialName]
    double FontSize();

    [System.Runtime.CompilerServices.SpecialName]
    void SetTextRise(double value);

    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderingMode();

    [System.Runtime.CompilerServices.SpecialName]
    void SetRenderingMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode mode);

    [System.Runtime.CompilerServices.SpecialName]
    double Leading();

    [System.Runtime.CompilerServices.SpecialName]
    void SetLeading(double value);

    [System.Runtime.CompilerServices.SpecialName]
    double Rise();

    [System.Runtime.CompilerServices.SpecialName]
    void SetWordScale(double value);

    [System.Runtime.CompilerServices.SpecialName]
    ITransformMatrix TextMatrix();

    [System.Runtime.CompilerServices.SpecialName]
    ITransformMatrix LineMatrix();

    [System.Runtime.CompilerServices.SpecialName]
    object Tag();

    [System.Runtime.CompilerServices.SpecialName]
    void SetTag(object tag);

    ITransformMatrix Transform(ITransformMatrix matrix);
}
