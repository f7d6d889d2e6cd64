/*
 * Converts selector names such as first-line, hover or left between the enum and their keyword
 * text. Sixteen members are handled, and each string written by ToKeyword parses back to the same
 * member in TryParseKeyword. Reading from the token stream is not supported, so names arrive as
 * text. ToKeyword throws on an unknown member, while TryParseKeyword reports an unknown name by
 * returning false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PseudoElementConverter : AbstractConverter<PseudoElementType>
{
    /// <summary>
    /// Output is the bare name with no leading colon or colons.
    /// </summary>
    public override string ToKeyword(PseudoElementType value)
    {
        switch (value)
        {
            case PseudoElementType.FirstLine:
                return "first-line";
            case PseudoElementType.FirstLetter:
                return "first-letter";
            case PseudoElementType.After:
                return "after";
            case PseudoElementType.Before:
                return "before";
            case PseudoElementType.Marker:
                return "marker";
            case PseudoElementType.First:
                return "first";
            case PseudoElementType.Left:
                return "left";
            case PseudoElementType.Right:
                return "right";
            case PseudoElementType.Link:
                return "link";
            case PseudoElementType.Visited:
                return "visited";
            case PseudoElementType.Focus:
                return "focus";
            case PseudoElementType.Active:
                return "active";
            case PseudoElementType.Hover:
                return "hover";
            case PseudoElementType.Target:
                return "target";
            case PseudoElementType.Default:
                return "default";
            case PseudoElementType.Selection:
                return "selection";
        }

        // Thrown for any value outside the sixteen handled members.
        throw new ArgumentException("Unknown pseudoelement");
    }

    public override bool TryReadToken(TokenReader lexer, out PseudoElementType result)
    {
        // Always throws; the name is expected as text through TryParseKeyword.
        throw new NotSupportedException();
    }

    public override bool TryParseKeyword(string value, out PseudoElementType result)
    {
        // The comparison is case-sensitive: "hover" matches Hover, but "Hover" or "HOVER" falls
        // through to the false result. A null value also falls through, because a switch on a
        // string does not throw on null.
        switch (value)
        {
            case "first-line":
                result = PseudoElementType.FirstLine;
                return true;
            case "first-letter":
                result = PseudoElementType.FirstLetter;
                return true;
            case "before":
                result = PseudoElementType.Before;
                return true;
            case "after":
                result = PseudoElementType.After;
                return true;
            case "first":
                result = PseudoElementType.First;
                return true;
            case "left":
                result = PseudoElementType.Left;
                return true;
            case "right":
                result = PseudoElementType.Right;
                return true;
            case "link":
                result = PseudoElementType.Link;
                return true;
            case "visited":
                result = PseudoElementType.Visited;
                return true;
            case "focus":
                result = PseudoElementType.Focus;
                return true;
            case "active":
                result = PseudoElementType.Active;
                return true;
            case "hover":
                result = PseudoElementType.Hover;
                return true;
            case "target":
                result = PseudoElementType.Target;
                return true;
            case "default":
                result = PseudoElementType.Default;
                return true;
            case "selection":
                result = PseudoElementType.Selection;
                return true;
            case "marker":
                result = PseudoElementType.Marker;
                return true;
        }

        // default(PseudoElementType) is the enum's zero value, which need not be one of the named
        // members; only the false return signals failure.
        result = default(PseudoElementType);
        return false;
    }
}
