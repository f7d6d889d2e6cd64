/*
 * Parses the navigation index as a number that must be strictly positive; CreateDefault is instead
 * built from an empty token and the auto length.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NavIndexProperty : PropertyBase<CssNumberValue>
{
    #region Constructor

    private NavIndexProperty(CssNumberValue average)
        : base(PropertyType.NavIndex, average)
    {
    }

    private NavIndexProperty()
    {
    }

    internal NavIndexProperty(CssToken owner, IList<CssToken> tokens)
        : base(PropertyType.NavIndex, owner, tokens)
    {
    }

    #endregion

    internal override CssNumberValue Parse(IList<CssToken> tokens)
    {
        var parser = new ValueReader(GetOwner(), tokens);
        var average = new CssNumberValue(parser.FirstValue);
        // Zero and negative values are rejected, e.g. 0 or -3 throw on the first token while 1 is
        // kept.
        if (0f >= average.Value.NumericValue)
        {
            throw new CssUnexpectedTokenException(parser.FirstValue);
        }
        return average;
    }

    protected override PropertyBase<CssNumberValue> CreateEmpty()
    {
        return new NavIndexProperty();
    }

    #region Override methods

    /// <summary>
    /// The default bypasses Parse, so its auto value never goes through the positive check.
    /// </summary>
    internal static NavIndexProperty CreateDefault
    {
        get
        {
            return new NavIndexProperty(new CssNumberValue(CssToken.CreateEmpty, CssLength.Auto));
        }
    }

    #endregion
}
