/*
 * Maps counter style types between the enum and their CSS keyword strings in both directions.
 * ToKeyword and TryParseKeyword use the same seven spellings, so a value written by one parses
 * back through the other. Reading from the token stream is not supported.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CounterStyleTypeConverter : AbstractConverter<CounterStyle.CounterStyleType>
{
    public override string ToKeyword(CounterStyle.CounterStyleType value)
    {
        switch (value)
        {
            case CounterStyle.CounterStyleType.Repeating:
                return "repeating";
            case CounterStyle.CounterStyleType.Numeric:
                return "numeric";
            case CounterStyle.CounterStyleType.Alphabetic:
                return "alphabetic";
            case CounterStyle.CounterStyleType.Symbolic:
                return "symbolic";
            case CounterStyle.CounterStyleType.Additive:
                return "additive";
            case CounterStyle.CounterStyleType.NonRepeating:
                return "nonrepeating";
            case CounterStyle.CounterStyleType.Override:
                return "override";
        }

        // Reached only for a value outside the seven named members, such as an integer cast to the
        // enum.
        throw new ArgumentException("Unknown Counter Style Type");
    }

    public override bool TryReadToken(TokenReader lexer, out CounterStyle.CounterStyleType result)
    {
        // Always throws, so callers must get the type from keyword text through TryParseKeyword.
        throw new NotSupportedException();
    }

    public override bool TryParseKeyword(string value, out CounterStyle.CounterStyleType result)
    {
        // Input is lowercased first, so "Numeric" and "NUMERIC" both yield Numeric; a null value
        // throws before any match.
        switch (value.ToLower())
        {
            case "additive": result = CounterStyle.CounterStyleType.Additive; return true;
            case "alphabetic": result = CounterStyle.CounterStyleType.Alphabetic; return true;
            case "nonrepeating": result = CounterStyle.CounterStyleType.NonRepeating; return true;
            case "numeric": result = CounterStyle.CounterStyleType.Numeric; return true;
            case "override": result = CounterStyle.CounterStyleType.Override; return true;
            case "repeating": result = CounterStyle.CounterStyleType.Repeating; return true;
            case "symbolic": result = CounterStyle.CounterStyleType.Symbolic; return true;
        }

        // Unrecognized text throws here, so this method never returns false.
        throw new ArgumentException("Unknown Counter Style Type");
    }
}
