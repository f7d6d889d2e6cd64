internal class StandardNameProvider : NameProviderBase
{
    public override string Name
    {
        get
        {
            return LanvoDex.Actions.PdfNamedAction.DecryptString("", 7);
        }
    }
}
