using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// This class represents a parser for drop-initial-before-adjust property.
/// </summary>
internal class BaseDropInitialBeforeAdjust : sprᨠ<rx>
{
    internal BaseDropInitialBeforeAdjust(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.DropInitialBeforeAdjust, token, tokens)
    {
    }

    internal BaseDropInitialBeforeAdjust(rx value) : base(PropertyType.DropInitialBeforeAdjust, value)
    {
    }

    private BaseDropInitialBeforeAdjust()
    {
    }

    /// <summary>
    /// Parse the drop-initial-before-adjust property value from token and syntax units.
    /// </summary>
    internal override rx ᜀ(IList<TokenReader> tokens)
    {
        var alignParser = new sprᫀ(ᜊ(), tokens);
        alignParser.ᜀ();
        return new rx(alignParser.ᜂ());
    }

    protected override sprᨠ<rx> ᜀ()
    {
        return new BaseDropInitialBeforeAdjust();
    }

    public static BaseDropInitialBeforeAdjust CreateDefault
    {
        get
        {
            return new BaseDropInitialBeforeAdjust(rx.ᜁ());
        }
    }
}
