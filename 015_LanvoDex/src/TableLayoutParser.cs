/*
 * Converts table-layout between the TableLayout values Fixed and Auto and their CSS keywords,
 * writing the keyword in Format and reading it from a token kind or from text in the two TryParse
 * overloads.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TableLayoutParser : ValueParser2<TableLayout>
{

    /// <summary>
    /// Values other than Fixed and Auto throw ArgumentException.
    /// </summary>
    public override string Format(TableLayout layout)
    {
        switch (layout)
        {
            case TableLayout.Fixed:
                return "fixed";
            case TableLayout.Auto:
                return "auto";
            default:
                throw new System.ArgumentException();
        }
    }
    /// <summary>
    /// Any other token kind returns false, with value set to Fixed, which the caller should ignore.
    /// </summary>
    public override bool TryParse(Token key, out TableLayout value)
    {
        var kind = key.Kind;
        switch (kind)
        {
            case TokenType.KeywordFixed:
                value = TableLayout.Fixed;
                return true;
            case TokenType.KeywordAuto:
                value = TableLayout.Auto;
                return true;
            default:
                value = TableLayout.Fixed;
                return false;
        }
    }

    public override bool TryParse(string key, out TableLayout value)
    {
        // Lower-casing first lets "AUTO" match auto.
        switch (key.ToLower())
        {
            case "fixed":
                value = TableLayout.Fixed;
                return true;
            case "auto":
                value = TableLayout.Auto;
                return true;
            default:
                throw new System.ArgumentException();
        }
    }
}
