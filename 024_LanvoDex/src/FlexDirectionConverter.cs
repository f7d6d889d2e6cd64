/// <summary>
/// Converts between FlexDirection enum values and CSS keyword text for the base
/// CssKeywordConverter, covering Row, RowReverse, Column and ColumnReverse. ToCssString returns the
/// string from PdfNamedAction.b for each member. The two TryParse overloads go the other way: one
/// works from raw text, and the other works from the type of the TokenReader's current token. The
/// class keeps no state of its own.
/// </summary>
internal class FlexDirectionConverter : CssKeywordConverter<LanvoDex.General.Paper.Css.Model.FlexDirection>
{
    /// <summary>
    /// Each named member returns from its own case. Any other value, such as a number cast to the
    /// enum, reaches default and throws ArgumentException.
    /// </summary>
    public override string ToCssString(LanvoDex.General.Paper.Css.Model.FlexDirection A_0)
    {
        switch (A_0)
        {
            case LanvoDex.General.Paper.Css.Model.FlexDirection.Row:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);

            case LanvoDex.General.Paper.Css.Model.FlexDirection.RowReverse:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);

            case LanvoDex.General.Paper.Css.Model.FlexDirection.Column:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);

            case LanvoDex.General.Paper.Css.Model.FlexDirection.ColumnReverse:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);

            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
    }

    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.FlexDirection A_1)
    {
        // A null A_0 throws here. Lowercasing uses the current culture, so the comparisons below
        // see the lowercase form of the input.
        string key = A_0.ToLower();

        if (key == LanvoDex.Actions.PdfNamedAction.b("", 0))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.FlexDirection.Row;
            return true;
        }

        if (key == LanvoDex.Actions.PdfNamedAction.b("", 0))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.FlexDirection.RowReverse;
            return true;
        }

        if (key == LanvoDex.Actions.PdfNamedAction.b("", 0))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.FlexDirection.Column;
            return true;
        }

        if (key == LanvoDex.Actions.PdfNamedAction.b("", 0))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.FlexDirection.ColumnReverse;
            return true;
        }

        // No comparison matched, so the method throws instead of returning. As a result, this
        // overload returns true whenever it returns at all.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 0));
    }

    public override bool TryParse(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.FlexDirection A_1)
    {
        // Maps the reader's current token type to the enum. Any token type not listed is reported
        // as false.
        switch (A_0.CurrentTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRow:
                A_1 = LanvoDex.General.Paper.Css.Model.FlexDirection.Row;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRowReverse:
                A_1 = LanvoDex.General.Paper.Css.Model.FlexDirection.RowReverse;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordColumn:
                A_1 = LanvoDex.General.Paper.Css.Model.FlexDirection.Column;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordColumnReverse:
                A_1 = LanvoDex.General.Paper.Css.Model.FlexDirection.ColumnReverse;
                return true;

            // An out parameter must be assigned before returning, so Row is set only as a
            // placeholder. Callers must check the false result before using A_1.
            default:
                A_1 = LanvoDex.General.Paper.Css.Model.FlexDirection.Row;
                return false;
        }
    }
}
