/// <summary>
/// Holds a settable IConverter, and gives read-only access to an IResolver through Font and an
/// IConverter2 through TextConverter.
/// </summary>
internal interface ITextStyleHolder
{
    [System.Runtime.CompilerServices.SpecialName]
    IConverter GetConverter();

    [System.Runtime.CompilerServices.SpecialName]
    void SetConverter(IConverter converter);

    [System.Runtime.CompilerServices.SpecialName]
    IResolver Font();

    [System.Runtime.CompilerServices.SpecialName]
    IConverter2 TextConverter();
}
