/// <summary>
/// Exposes an ElementCollectionBase array and an ITextAnchor.
/// </summary>
internal interface IContainerInfo
{
    [System.Runtime.CompilerServices.SpecialName]
    ElementCollectionBase[] Data();

    [System.Runtime.CompilerServices.SpecialName]
    ITextAnchor Anchor();
}
