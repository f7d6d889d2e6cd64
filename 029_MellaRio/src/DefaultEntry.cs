/// <summary>
/// Passes factory and parent to ExternNameCollection, adding no behavior.
/// </summary>
internal class DefaultEntry : ExternNameCollection
{
    internal DefaultEntry(ExcelObjectFactory factory, object parent)
        : base(factory, parent)
    {
    }
}
