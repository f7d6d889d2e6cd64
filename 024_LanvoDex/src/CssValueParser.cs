/*
 * Parses a CSS value token list into either the none keyword or a list of comma-separated value
 * groups, each holding up to four lengths, one color and an inset flag. The constructor walks the
 * tokens once. It fills the current ValueGroup and closes it at each comma and at the end, and
 * throws UrlParseException on any token it cannot place. ToCssText writes the groups back out, and
 * CreateEmpty gives a none instance with no groups.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
///     Comma separated list of value groups, each made of up to four lengths, a color and an inset flag, or the keyword none.
/// </summary>
internal class CssValueParser : DeclarationBase
{
    /// <summary>
    /// True for a single none token and for the parameterless constructor; entries then stays
    /// empty.
    /// </summary>
    private bool isNone;
    private IList<CssValueParser.ValueGroup> entries = new List<CssValueParser.ValueGroup>();

    /// <summary>
    /// tokens must hold at least one element, since tokens[0] is read for the base before any count
    /// check.
    /// </summary>
    internal CssValueParser(IList<CssTokenReader> tokens)
        : base(tokens[0])
    {
        // none is accepted only as the sole token; in a longer list it matches no branch below and
        // throws.
        if (tokens.Count == 1)
        {
            if (tokens[0].GetTokenType() != TokenType.KeywordNone)
            {
                throw new UrlParseException(tokens[0]);
            }

            isNone = true;
            return;
        }

        // index is the 1-based position of the next length within the current group; it resets to
        // 1 at each comma.
        int index = 1;
        ValueGroup group = new ValueGroup();
        foreach (CssTokenReader token in tokens)
        {
            if (token.GetTokenType() == TokenType.KeywordInset)
            {
                group.SetIsInset(true);
            }
            else if (IsLengthToken(token))
            {
                ComputedLength length = new NumberParser2(false).Parse(token);
                // The first to fourth lengths fill start, middle, end and suffix in order; a fifth
                // length in one group throws. For 1px 2px 3px red, start is 1px, middle is 2px and
                // end is 3px.
                switch (index)
                {
                    case 1:
                        group.SetStart(length);
                        break;
                    case 2:
                        group.SetMiddle(length);
                        break;
                    case 3:
                        group.SetEnd(length);
                        break;
                    case 4:
                        group.SetSuffix(length);
                        break;
                    default:
                        throw new UrlParseException(token);
                }

                index++;
            }
            else if (IsColorToken(token))
            {
                // A second color in the same group replaces the first through SetPair.
                ColorResult color = new ColorParser2().Parse(token);
                group.SetPair(new ColorValue3(token, color));
            }
            else if (token.GetTokenType() == TokenType.Comma)
            {
                // A group needs at least two lengths before its comma, so a leading comma, or one
                // after a single length, throws.
                if (group.GetStart() == null || group.GetMiddle() == null)
                {
                    throw new UrlParseException(token);
                }

                entries.Add(group);
                group = new ValueGroup();
                index = 1;
            }
            else
            {
                throw new UrlParseException(token);
            }
        }

        // Same check for the last group. A trailing comma leaves it empty, so the error points at
        // the final token. For 2px 3px red, inset 1px 1px, this adds a second group with inset
        // set.
        if (group.GetStart() == null || group.GetMiddle() == null)
        {
            throw new UrlParseException(tokens[tokens.Count - 1]);
        }

        entries.Add(group);
    }

    internal CssValueParser()
        : base(CssTokenReader.Empty())
    {
        isNone = true;
    }

    /// <summary>
    ///     Dump class to readable string.
    /// </summary>
    /// <returns></returns>
    protected override string ToCssText()
    {
        StringBuilder builder = new StringBuilder();
        // A none instance has no entries, so the loop is skipped and the result is an empty
        // string.
        for (int i = 0; i < GetEntries().Count; i++)
        {
            ValueGroup group = GetEntries()[i];

            if (group.GetIsInset())
            {
                // Each piece passes an empty string as its last format argument while the builder
                // is still empty, and a fixed text once anything has been written.
                builder.AppendFormat(PdfNamedAction.b("", 19), builder.Length == 0 ? "" : PdfNamedAction.b("", 19));
            }

            builder.AppendFormat(PdfNamedAction.b("", 19), group.GetStart(), group.GetMiddle(), builder.Length == 0 ? "" : PdfNamedAction.b("", 19));

            // end, suffix and the color are optional and are written only when set; start and
            // middle are always written, because parsing requires both.
            if (group.GetEnd() != null)
            {
                builder.AppendFormat(PdfNamedAction.b("", 19), group.GetEnd(), builder.Length == 0 ? "" : PdfNamedAction.b("", 19));
            }

            if (group.GetSuffix() != null)
            {
                builder.AppendFormat(PdfNamedAction.b("", 19), group.GetSuffix(), builder.Length == 0 ? "" : PdfNamedAction.b("", 19));
            }

            if (group.GetPair() != null)
            {
                builder.AppendFormat(PdfNamedAction.b("", 19), group.GetPair(), builder.Length == 0 ? "" : PdfNamedAction.b("", 19));
            }

            if (i != GetEntries().Count - 1)
            {
                builder.Append(PdfNamedAction.b("", 19));
            }
        }

        return builder.ToString();
    }

    /// <summary>
    ///     New instance holding the keyword none.
    /// </summary>
    /// <returns>A initialized instance.</returns>
    public static CssValueParser CreateEmpty()
    {
        return new CssValueParser();
    }

    public bool IsNone()
    {
        return isNone;
    }

    public IList<CssValueParser.ValueGroup> GetEntries()
    {
        return entries;
    }

    private static bool IsColorToken(CssTokenReader token)
    {
        return token.GetTokenType() == TokenType.Hexcolor
            || token.GetTokenType() == TokenType.Color
            || token.GetTokenType() == TokenType.Ident;
    }

    private static bool IsLengthToken(CssTokenReader token)
    {
        return token.GetTokenType() == TokenType.ValueEms
            || token.GetTokenType() == TokenType.ValueExs
            || token.GetTokenType() == TokenType.ValuePx
            || token.GetTokenType() == TokenType.ValueCm
            || token.GetTokenType() == TokenType.ValueMm
            || token.GetTokenType() == TokenType.ValueIn
            || token.GetTokenType() == TokenType.ValuePt
            || token.GetTokenType() == TokenType.ValuePc;
    }

    /// <summary>
    ///     One comma separated entry of the value list.
    /// </summary>
    internal class ValueGroup
    {
        /// <summary>
        /// start and middle are set on every group the parser keeps; end, suffix and pair may stay
        /// null.
        /// </summary>
        private ComputedLength start;
        private ComputedLength middle;
        private ComputedLength end;
        private ComputedLength suffix;
        private ColorValue3 pair;
        private bool isInset;

        public ComputedLength GetStart()
        {
            return start;
        }

        internal void SetStart(ComputedLength value)
        {
            start = value;
        }

        public ComputedLength GetMiddle()
        {
            return middle;
        }

        internal void SetMiddle(ComputedLength value)
        {
            middle = value;
        }

        public ComputedLength GetEnd()
        {
            return end;
        }

        internal void SetEnd(ComputedLength value)
        {
            end = value;
        }

        public ComputedLength GetSuffix()
        {
            return suffix;
        }

        internal void SetSuffix(ComputedLength value)
        {
            suffix = value;
        }

        public ColorValue3 GetPair()
        {
            return pair;
        }

        internal void SetPair(ColorValue3 value)
        {
            pair = value;
        }

        public bool GetIsInset()
        {
            return isInset;
        }

        internal void SetIsInset(bool value)
        {
            isInset = value;
        }

        public ValueGroup()
        {
        }
    }
}
