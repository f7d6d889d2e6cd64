/*
 * Converts hyphens values among None, Manual and Auto. TryRead maps keyword tokens, returning
 * false with None for anything else. TryParse matches lowercased strings and throws on anything
 * else. Format produces no text.
 */
using System;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class HyphensConverter : AbstractSingleParser<Hyphens>
{
    /// <inheritdoc />
    public override bool TryRead(TokenReader reader, out Hyphens valueType)
    {
        // Only the three keyword token types are accepted; every other token type leaves the
        // switch unmatched.
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordNone:
                {
                    valueType = Hyphens.None;
                    return true;
                }
            case TokenType.KeywordManual:
                {
                    valueType=Hyphens.Manual;
                    return true;
                }
            case TokenType.KeywordAuto:
                {
                    valueType = Hyphens.Auto;
                    return true;
                }
        }

        // None here marks failure, so a caller must check the return value to tell it apart from a
        // real none keyword.
        valueType = Hyphens.None;
        return false;
    }

    /// <inheritdoc />
    public override bool TryParse(string str,out Hyphens valueType)
    {
        // Input is lowered first, so "AUTO" and "auto" both yield Auto.
        switch (str.ToLower())
        {
            case "none":
                {
                    valueType = Hyphens.None;
                    return true;
                }
            case "manual":
                {
                    valueType = Hyphens.Manual;
                    return true;
                }
            case "auto":
                {
                    valueType = Hyphens.Auto;
                    return true;
                }
        }

        // Unknown strings throw rather than returning false.
        throw new ArgumentException("str");
    }

    /// <inheritdoc />
    public override string Format(Hyphens value)
    {
        switch (value)
        {
            case Hyphens.Manual:
            case Hyphens.None:
            case Hyphens.Auto:
                {
                    // Every member formats to an empty string, so a hyphens value adds nothing to
                    // the output.
                    return "";
                }
        }

        throw new ArgumentException("value");
    }


}
