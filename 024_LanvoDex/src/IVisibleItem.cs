/// <summary>
/// Extends IVisibleBase with a boolean visibility accessor method.
/// </summary>
internal interface IVisibleItem : IVisibleBase
{
    [System.Runtime.CompilerServices.SpecialName]
    bool IsVisible();
}
