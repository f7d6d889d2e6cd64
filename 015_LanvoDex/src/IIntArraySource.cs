/// <summary>
/// A ManagedResource that hands out an integer array through Values.
/// </summary>
internal interface IIntArraySource : ManagedResource
{
    [System.Runtime.CompilerServices.SpecialName]
    int[] Values();
}
