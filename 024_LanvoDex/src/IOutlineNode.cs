/// <summary>
/// Exposes two read-only AxisModel getters, Items and Children.
/// </summary>
internal interface IOutlineNode
{
    [System.Runtime.CompilerServices.SpecialName]
    AxisModel Items();
    [System.Runtime.CompilerServices.SpecialName]
    AxisModel Children();
}
