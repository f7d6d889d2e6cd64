/// <summary>
/// Exposes an IMeasurable, text and background ArgbColors and a ScaledFont through getter-style
/// methods.
/// </summary>
internal interface IPageResources
{
    [System.Runtime.CompilerServices.SpecialName]
    IMeasurable Index();

    [System.Runtime.CompilerServices.SpecialName]
    ArgbColor TextColor();

    [System.Runtime.CompilerServices.SpecialName]
    ArgbColor BackgroundColor();

    [System.Runtime.CompilerServices.SpecialName]
    ScaledFont Alignment();
}
