/// <summary>
/// Ordered list of MsgMessage items with Collection's default behaviour unchanged.
/// </summary>
internal sealed class ComponentCollection : System.Collections.ObjectModel.Collection<MsgMessage>
{
    public ComponentCollection()
    {
    }
}
