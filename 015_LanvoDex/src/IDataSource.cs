/// <summary>
/// Supplies the IPageResources instance returned by its one Data method.
/// </summary>
internal interface IDataSource
{
    [System.Runtime.CompilerServices.SpecialName]
    IPageResources Data();
}
