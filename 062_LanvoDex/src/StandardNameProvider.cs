/// <summary>
/// Supplies its key by calling DecryptString with the same arguments each time.
/// </summary>
internal class StandardNameProvider : KeyedItem
{
    public override string Key()
    {
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 7);
    }
}
