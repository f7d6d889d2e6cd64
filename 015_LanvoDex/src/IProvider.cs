/// <summary>
/// Supplies an ElementTemplate through a getter-style method.
/// </summary>
internal interface IProvider
{
    [System.Runtime.CompilerServices.SpecialName]
    ElementTemplate Template();
}
