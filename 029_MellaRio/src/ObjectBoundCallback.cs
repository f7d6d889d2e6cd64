/// <summary>
/// Adds no members of its own and passes the factory and parent unchanged to the
/// NameRangeCollection constructor.
/// </summary>
internal class ObjectBoundCallback : NameRangeCollection
{
    internal ObjectBoundCallback(ExcelObjectFactory factory, object parent) : base(factory, parent)
    {
    }
}
