/// <summary>
/// Defines accessor methods for text state values: character spacing, horizontal scaling, font
/// size, a FontDescriptor transform, word spacing, rendering mode, scale and an object tag, each
/// with a getter and a setter. Leading has only a getter and TextRise only a setter, so neither
/// value can be read back and written through this interface alone. Font and ActiveFont each return
/// a FontSettings, and SelectFont takes a FontSettings and returns one. The SpecialName attribute
/// marks these as property-style accessor methods rather than ordinary calls.
/// </summary>
internal interface IChartSeries : IChartBase
{
    [System.Runtime.CompilerServices.SpecialName]
    double CharacterSpacing();
    [System.Runtime.CompilerServices.SpecialName]
    void CharacterSpacing(double value);
    [System.Runtime.CompilerServices.SpecialName]
    double HorizontalScaling();
    [System.Runtime.CompilerServices.SpecialName]
    void HorizontalScaling(double value);
    [System.Runtime.CompilerServices.SpecialName]
    double FontSize();
    [System.Runtime.CompilerServices.SpecialName]
    void FontSize(double value);
    [System.Runtime.CompilerServices.SpecialName]
    FontDescriptor Transform();
    [System.Runtime.CompilerServices.SpecialName]
    void Transform(FontDescriptor value);
    [System.Runtime.CompilerServices.SpecialName]
    double WordSpacing();
    [System.Runtime.CompilerServices.SpecialName]
    void WordSpacing(double value);
    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode TextRenderingModeValue();
    [System.Runtime.CompilerServices.SpecialName]
    void TextRenderingModeValue(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value);
    [System.Runtime.CompilerServices.SpecialName]
    double Scale();
    [System.Runtime.CompilerServices.SpecialName]
    void Scale(double value);
    [System.Runtime.CompilerServices.SpecialName]
    double Leading();
    [System.Runtime.CompilerServices.SpecialName]
    void TextRise(double value);
    [System.Runtime.CompilerServices.SpecialName]
    FontSettings Font();
    [System.Runtime.CompilerServices.SpecialName]
    FontSettings ActiveFont();
    [System.Runtime.CompilerServices.SpecialName]
    object Tag();
    [System.Runtime.CompilerServices.SpecialName]
    void Tag(object value);
    FontSettings SelectFont(FontSettings font);
}
