/*
 * Converts between the PositionType enum and its text and CSS token forms, as an
 * EnumConverter<PositionType> with three overloads of one method. The first turns an enum value
 * into a string. The second parses a lowercased string. The third maps a parsed CssToken's Type to
 * an enum value. The overloads share no state, so they can be called in any order.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PositionTypeConverter : EnumConverter<PositionType>
{
    /// <summary>
    /// Each of the four defined PositionType members returns its own PdfNamedAction.b call; any
    /// other value, such as an integer cast to PositionType, falls out of the switch and throws
    /// ArgumentException.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(PositionType A_0)
    {
        switch (A_0)
        {
            case PositionType.Static:
            {
                return PdfNamedAction.b("", 1);
            }
            case PositionType.Relative:
            {
                return PdfNamedAction.b("", 1);
            }
            case PositionType.Absolute:
            {
                return PdfNamedAction.b("", 1);
            }
            case PositionType.Fixed:
            {
                return PdfNamedAction.b("", 1);
            }
        }
        throw new System.ArgumentException(PdfNamedAction.b("", 1));
    }

    public override bool __n5feceb66ffc86f38d952786c(string A_0, out PositionType A_1)
    {
        string a;

        // The input is lowercased with current-culture rules before any comparison, so letter case
        // in the input is ignored; a null A_0 throws NullReferenceException on this call.
        if ((a = A_0.ToLower()) == null)
        {
            throw new System.ArgumentException(PdfNamedAction.b("", 8));
        }

        // Checks run in the order Absolute, Fixed, Relative, Static, and the first equal
        // comparison sets A_1 and returns.
        if (a == PdfNamedAction.b("", 8))
        {
            A_1 = PositionType.Absolute;
            return true;
        }

        if (a == PdfNamedAction.b("", 8))
        {
            A_1 = PositionType.Fixed;
            return true;
        }

        if (a == PdfNamedAction.b("", 8))
        {
            A_1 = PositionType.Relative;
            return true;
        }

        if (a == PdfNamedAction.b("", 8))
        {
            A_1 = PositionType.Static;
            return true;
        }

        // Text matching none of the four throws instead of returning false, so this overload only
        // ever returns true.
        throw new System.ArgumentException(PdfNamedAction.b("", 8));
    }

    /// <summary>
    /// Only the four keyword token types are recognized, and the switch has no default branch.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CssToken A_0, out PositionType A_1)
    {
        switch (A_0.Type)
        {
            case TokenType.KeywordStatic:
            {
                A_1 = PositionType.Static;
                return true;
            }
            case TokenType.KeywordRelative:
            {
                A_1 = PositionType.Relative;
                return true;
            }
            case TokenType.KeywordAbsolute:
            {
                A_1 = PositionType.Absolute;
                return true;
            }
            case TokenType.KeywordFixed:
            {
                A_1 = PositionType.Fixed;
                return true;
            }
        }

        // Any other token type sets A_1 to Static and returns false without throwing, so only the
        // false result tells a miss apart from a real KeywordStatic token.
        A_1 = PositionType.Static;
        return false;
    }
}
