/*
 * Holds either a CSS length or an empty marker, and builds its text as that length, or as a fixed
 * literal when empty. The token-only constructor and CreateEmpty set the empty flag and leave the
 * length unset.
 */
using System.Text;
using LanvoDex.Actions;

internal class TermValue : CssValueNode
{
    private readonly CssLength value;
    private readonly bool isEmpty;

    internal TermValue(CssToken token, CssLength value)
        : base(token)
    {
        this.value = value;
        isEmpty = false;
    }

    internal TermValue(CssToken token)
        : base(token)
    {
        isEmpty = true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength Value()
    {
        return value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEmpty()
    {
        return isEmpty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string
                BuildValue()
    {
        var text = new StringBuilder();

        // The empty flag, not a null check on the length, decides which branch runs.
        if (IsEmpty())
        {
            text.Append(PdfNamedAction.b("dup%ir", 13));
        }
        else
        {
            text.Append(Value());
        }

        return text.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TermValue CreateEmpty()
    {
        // The empty term takes its token from CssToken.zcy.
        return new TermValue(CssToken.zcy());
    }
}
