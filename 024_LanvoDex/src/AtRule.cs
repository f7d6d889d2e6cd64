/*
 * Holds a directive kind fixed at construction and an element list body that starts empty and can
 * be replaced through SetBody. It renders itself as an optional prefix chosen by kind, followed by
 * the body's text. Subclasses pass their kind to the protected constructor.
 */
using System.Text;
using LanvoDex.Actions;

internal abstract class AtRule
{
    private LanvoDex.General.Paper.Css.
                Model.DirectiveType kind;
    private ElementList body;

    protected AtRule(LanvoDex.General.Paper.
                Css.Model.DirectiveType kind)
    {
        this.kind = kind;
        body = new ElementList();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ElementList GetBody()
    {
        return body;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBody(ElementList value)
    {
        body = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.
                DirectiveType GetKind()
    {
        return kind;
    }

    public override string ToString
                ()
    {
        var text = new StringBuilder();

        // Only kind 0 and Media add a prefix. Every other kind renders as the body text alone.
        if (GetKind() == 0)
        {
            text.Append(PdfNamedAction.b("v00", 16));
        }
        else if (LanvoDex.General.Paper.Css.Model.
                    DirectiveType.
                    Media == GetKind())
        {
            text.Append(PdfNamedAction.b("`Ug", 16));
        }

        text.Append(body);
        return text.ToString();
    }
}
