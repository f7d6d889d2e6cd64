/// <summary>
/// Extends IBoundsBase with four float edge accessors: left, top, right and bottom.
/// </summary>
internal interface IBounds : IBoundsBase
{
    [System.Runtime.CompilerServices.SpecialName]
    float Left();
    [System.Runtime.CompilerServices.SpecialName]
    float Top();
    [System.Runtime.CompilerServices.SpecialName]
    float Right();
    [System.Runtime.CompilerServices.SpecialName]
    float Bottom();
}
