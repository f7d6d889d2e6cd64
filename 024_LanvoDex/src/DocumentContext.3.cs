/// <summary>
/// Abstract base whose overridable binding check returns false by default.
/// </summary>
internal abstract class DocumentContext
{
    protected internal virtual bool __n5feceb66ffc86f38d952786c(NamespaceBinding binding)
    {
        return false;
    }
}
