/*
 * Parses one or two length tokens into a pair of lengths, where a single token fills both, and
 * writes them back with one length when both match. CreateZero and the length constructor build
 * pairs from a value rather than from tokens.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     One or two lengths; a single length is used for both.
/// </summary>
internal class ValuePair : DeclarationBase
{
    private ComputedLength first;
    private ComputedLength second;

    /// <summary>
    /// Zero tokens fail at tokens[0] in the base call; three or more throw UrlParseException at the
    /// third token.
    /// </summary>
    internal ValuePair(IList<CssTokenReader> tokens)
        : base(tokens[0])
    {
        if (tokens.Count == 1)
        {
            // Both fields hold the same parsed object.
            first = second = new NumberParser2(true).Parse(tokens[0]);
        }
        else if (tokens.Count == 2)
        {
            first = new NumberParser2(true).Parse(tokens[0]);
            second = new NumberParser2(true).Parse(tokens[1]);
        }
        else
        {
            throw new UrlParseException(tokens[2]);
        }
    }

    internal ValuePair(ComputedLength value)
        : base(CssTokenReader.Empty())
    {
        second = first = value;
    }

    /// <summary>
    ///     Dump class to readable string.
    /// </summary>
    /// <returns></returns>
    protected override string ToCssText()
    {
        StringBuilder builder = new StringBuilder();
        // Writes only first when IsSameAs holds for the two lengths; otherwise writes both through
        // a fixed format.
        if (first.IsSameAs(second))
        {
            builder.Append(first);
        }
        else
        {
            builder.AppendFormat(PdfNamedAction.b("", 11), first, second);
        }

        return builder.ToString();
    }

    /// <summary>
    ///     New instance with both lengths zero.
    /// </summary>
    /// <returns>A initialized instance.</returns>
    public static ValuePair CreateZero()
    {
        return new ValuePair(new ComputedLength(0f, CssUnitType.Number));
    }

    public ComputedLength GetFirst()
    {
        return first;
    }

    public ComputedLength GetSecond()
    {
        return second;
    }
}
