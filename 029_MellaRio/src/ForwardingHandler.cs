/// <summary>
/// Adds nothing to the base collection, passing factory and owner straight to its constructor.
/// </summary>
internal class ForwardingHandler : DefinedNameCollection
{
    public ForwardingHandler(ExcelObjectFactory factory, object owner) : base(factory, owner) {
    }
}
