/// <summary>
/// Resettable state with active and visible queries and the ItemLocation of its layer.
/// </summary>
internal interface ILayerStateful
{
    void Reset2();

    bool IsActive();

    bool IsVisible();

    [System.Runtime.CompilerServices.SpecialName]
    ItemLocation Layer();
}
