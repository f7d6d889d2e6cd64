/// <summary>
/// Exposes an element context, lays out for a double value, and returns a PathElement2 from
/// Transform.
/// </summary>
internal interface IGradientSource
{
    [System.Runtime.CompilerServices.SpecialName]
    ElementCollectionBase Context();

    void Layout(double value);

    PathElement2 Transform();
}
