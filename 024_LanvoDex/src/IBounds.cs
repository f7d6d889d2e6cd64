/// <summary>
/// Read-only rectangle contract that exposes the top, left, right and bottom edges as doubles, each
/// through a getter marked SpecialName.
/// </summary>
internal interface IBounds
{
    [System.Runtime.CompilerServices.SpecialName]
    double Top();
    [System.Runtime.CompilerServices.SpecialName]
    double Left();
    [System.Runtime.CompilerServices.SpecialName]
    double Right();
    [System.Runtime.CompilerServices.SpecialName]
    double Bottom();
}
