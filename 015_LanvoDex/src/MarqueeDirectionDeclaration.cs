/*
 * Declares the marquee direction property as a CssStructValue over MarqueeDirection. The base
 * class parses the tokens, and the default value is Reverse.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarqueeDirectionDeclaration : CssStructValue<MarqueeDirection>
{
    internal MarqueeDirectionDeclaration(Token name, IList<Token> tokens) : base(PropertyType.MarqueeDirection, name, tokens)
    {
    }

    internal MarqueeDirectionDeclaration(MarqueeDirection value) : base(PropertyType.MarqueeDirection, value)
    {
    }

    private MarqueeDirectionDeclaration()
    {
    }

    /// <summary>
    /// Returns an instance with no value, to be filled in by the base class.
    /// </summary>
    protected override CssPropertyValue<StructValue<MarqueeDirection>> CreateInstance()
    {
        return new MarqueeDirectionDeclaration();
    }

    public static MarqueeDirectionDeclaration CreateDefault()
    {
        return new MarqueeDirectionDeclaration(MarqueeDirection.Reverse);
    }
}
