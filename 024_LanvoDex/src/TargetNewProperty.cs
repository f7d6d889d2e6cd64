/*
 * Declares the target-new property as a keyword property over TargetNew, built from parsed tokens
 * or from a given value, with CreateEmpty handing back a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetNewProperty : sprᶋ<TargetNew>
{
    internal TargetNewProperty(TokenReader term, IList<TokenReader> terms)
        : base(PropertyType.TargetNew, term, terms)
    {
    }

    internal TargetNewProperty(TargetNew expression)
        : base(PropertyType.TargetNew, expression)
    {
    }

    /// <summary>
    /// Private, so a blank instance can only be made through CreateEmpty.
    /// </summary>
    private TargetNewProperty()
    {
    }

    protected override TypedProperty<KeywordValue<TargetNew>> CreateEmpty()
    {
        return new TargetNewProperty();
    }

    /// <remarks>
    /// Initial is window.
    /// </remarks>
    public static TargetNewProperty CreateDefault()
    {
        return new TargetNewProperty(TargetNew.Window);
    }
}
