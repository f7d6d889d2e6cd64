/*
 * Treats the marquee direction property as a keyword property over MarqueeDirection, leaving
 * keyword parsing to the KeywordProperty base. Instance yields a parser preset to
 * MarqueeDirection.Reverse.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class MarqueeDirectionParser : KeywordProperty<MarqueeDirection>
{
    internal MarqueeDirectionParser(TokenReader css, IList<TokenReader> list)
        : base(PropertyType.MarqueeDirection, css, list)
    {
    }

    internal MarqueeDirectionParser(MarqueeDirection value)
        : base(PropertyType.MarqueeDirection, value)
    {
    }

    private MarqueeDirectionParser()
        : base()
    {
    }

    protected override TypedProperty<KeywordValue<MarqueeDirection>> CreateEmpty()
    {
        return new MarqueeDirectionParser();
    }

    public static MarqueeDirectionParser Instance()
    {
        // Each call builds a new parser object rather than returning a shared one.
        return new MarqueeDirectionParser(MarqueeDirection.Reverse);
    }
}
