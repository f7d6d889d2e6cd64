/*
 * Contract for types that expose an ItemList through Items().
 */
#nullable disable

internal interface IHasCollection
{
    [System.Runtime.CompilerServices.SpecialName]
    ItemList Items();
}
