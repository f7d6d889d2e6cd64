internal class PsNameToken : NamedItem
{
    public override string Name
    {
        get
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 11);
        }
    }
}
