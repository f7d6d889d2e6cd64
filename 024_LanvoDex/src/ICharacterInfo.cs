/// <summary>
/// Describes a positioned character through read-only SpecialName getters: its symbol, a CharFont
/// from Location, a GlyphBox from Style, left and top coordinates as doubles, and an integer row
/// and column.
/// </summary>
internal interface ICharacterInfo
{
    [System.Runtime.CompilerServices.SpecialName]
    char Symbol();
    [System.Runtime.CompilerServices.SpecialName]
    CharFont Location();
    [System.Runtime.CompilerServices.SpecialName]
    GlyphBox Style();
    [System.Runtime.CompilerServices.SpecialName]
    double Left();
    [System.Runtime.CompilerServices.SpecialName]
    double Top();
    [System.Runtime.CompilerServices.SpecialName]
    int Row();
    [System.Runtime.CompilerServices.SpecialName]
    int Column();
}
