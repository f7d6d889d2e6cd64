/// <summary>
/// Exposes a single read-only member, Current, which returns a ColorHolder.
/// </summary>
internal interface IPropertyHolder
{
    [System.Runtime.CompilerServices.SpecialName]
    ColorHolder Current();
}
