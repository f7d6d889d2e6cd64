/// <summary>
/// Casts the factory to AppHost before handing it and the parent to the CacheFieldCollection
/// constructor.
/// </summary>
internal class TypedObjectBoundCallback : CacheFieldCollection
{
    internal TypedObjectBoundCallback(ExcelObjectFactory factory, object parent) : base((AppHost)factory, parent)
    {
    }
}
