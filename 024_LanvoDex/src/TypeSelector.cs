/*
 * Parses a number from the value tokens once, at construction, and matches a box whenever
 * box.ᜈ().ᜇ() equals that number's ᜇ().
 */
using LanvoDex.General.Paper.Css.Dom;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TypeSelector : AspectRatioBase, IRatioCondition
{
    public TypeSelector(CssTokenReader name, CssTokenReader value) : base(name, value)
    {
        qmw = new NumberParser().ᜀ(value);
    }

    public override bool Matches(LayoutBox box)
    {
        return box.ᜈ().ᜇ() == qmw.ᜇ();
    }
}
