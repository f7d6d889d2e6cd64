/*
 * NamedItem whose Name and three action accessors each return PdfNamedAction.b applied to the same
 * string with a different number: 6 for Name, and 2, 1 and 13 for the others.
 */
using Spire.License;

internal class TrueTypeActions : NamedItem
{
    private const string FontExtension = "ttf";

    public override string Name
    {
        get
        {
            return LanvoDex.Actions.PdfNamedAction.b("ttf", 6);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string PreviousAction()
    {
        return LanvoDex.Actions.PdfNamedAction.b("ttf", 2);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string FirstAction()
    {
        return LanvoDex.Actions.PdfNamedAction.b("ttf", 1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string LastAction()
    {
        return LanvoDex.Actions.PdfNamedAction.b("ttf", 13);
    }
}
