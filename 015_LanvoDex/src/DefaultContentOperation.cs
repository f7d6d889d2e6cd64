/// <summary>
/// Adds no behavior of its own; everything comes from ContentOperation3.
/// </summary>
internal class DefaultContentOperation : ContentOperation3
{
}
