/*
 * Supplies a named item whose name and four key getters each return a string looked up from
 * PdfNamedAction.b by a fixed index, holding no state.
 */
using LanvoDex;
using LanvoDex.Actions;

internal class LocalizedStrings : NamedItem
{
    public LocalizedStrings() { }
    public override string Name()
    {
        return PdfNamedAction.b("", 3);
    }

    public string GetLabelKey()
    {
        return PdfNamedAction.b("", 2);
    }

    public string GetDescriptionKey()
    {
        return PdfNamedAction.b("", 17);
    }

    public string GetHintKey()
    {
        return PdfNamedAction.b("", 19);
    }

    public string GetErrorKey()
    {
        return PdfNamedAction.b("", 13);
    }
}
