/// <summary>
/// Exposes a single boolean flag through a getter-style method.
/// </summary>
internal interface IEnabledState
{
    [System.Runtime.CompilerServices.SpecialName]
    bool Flag();
}
