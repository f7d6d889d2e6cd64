internal class DefaultEntry : ExternNameCollection
{
    internal DefaultEntry(SpreadsheetFactory factory, object parent)
        : base(factory, parent)
    {
    }
}
