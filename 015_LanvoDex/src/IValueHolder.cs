/// <summary>
/// Exposes an inner object through a getter-style method.
/// </summary>
internal interface IValueHolder
{
    [System.Runtime.CompilerServices.SpecialName]
    object GetInner();
}
