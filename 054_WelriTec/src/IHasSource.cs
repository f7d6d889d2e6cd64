/*
 * Contract for types that expose a DocumentLayouter through Source().
 */
#nullable disable

internal interface IHasSource
{
    [System.Runtime.CompilerServices.SpecialName]
    DocumentLayouter Source();
}
