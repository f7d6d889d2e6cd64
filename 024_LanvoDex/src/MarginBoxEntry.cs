/*
 * Pairs a MarginBox with the IIndexedCollection that owns it, both fixed at construction, and
 * formats the two together in ToString.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System.Text;

internal class MarginBoxEntry
{
    private MarginBox _marginBox;
    private IIndexedCollection _owner;
    public MarginBoxEntry(MarginBox marginBox, IIndexedCollection owner)
    {
        this._owner = owner;
        this._marginBox = marginBox;
    }
    public MarginBox Box
    {
        get
        {
            return _marginBox;
        }
    }
    public IIndexedCollection Owner
    {
        get
        {
            return _owner;
        }
    }
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // The format string comes from PdfNamedAction.DecodeString. It is given the enum name of
        // Box from EnumParser first and the owner second.
        stringBuilder.AppendFormat(PdfNamedAction.DecodeString("", 1), EnumParser.GetInstance<MarginBox>().GetName(Box), _owner);
        return stringBuilder.ToString();
    }
}
