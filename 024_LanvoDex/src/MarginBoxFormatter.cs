/*
 * Pairs a CSS margin box with its owning rule and renders both as text for display.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;

class MarginBoxFormatter
{
    private CssRule owner;

    private readonly MarginBox box;

    public MarginBoxFormatter(MarginBox box, CssRule owner)
    {
        this.owner = owner;
        this.box = box;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MarginBox Box()
    {
        return box;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssRule Owner()
    {
        return owner;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        // The format string comes from PdfNamedAction.b. Its arguments are the box's name, looked
        // up through TypeReflector for MarginBox, and the owner rule.
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 7), TypeReflector.For<MarginBox>().GetName(Box()), owner);
        return builder.ToString();
    }
}
