/*
 * Exposes a fixed set of named-action strings; each property returns one PdfNamedAction constant,
 * and the class holds no state.
 */
using LanvoDex.Actions;

internal class NamedActions : IFontFactory
{
    /// <summary>
    /// This is the same constant FlowDocumentVisitor uses as its initial Title.
    /// </summary>
    public override string DefaultAction
    {
        get
        {
            return PdfNamedAction.ffab;
        }
    }

    public string NextPageAction
    {
        get
        {
            return PdfNamedAction.ffcd;
        }
    }

    public string FirstPageAction
    {
        get
        {
            return PdfNamedAction.ffca;
        }
    }

    public string LastPageAction
    {
        get
        {
            return PdfNamedAction.ffbf;
        }
    }

    public string PreviousPageAction
    {
        get
        {
            return PdfNamedAction.ffb8;
        }
    }
}
