/// <summary>
/// Converts the TableLayout values Fixed and Auto to and from text and parser tokens. Format gives
/// a string for each of the two values, and any other value throws ArgumentException. TryParse
/// lowercases its input and compares it with fixed strings. Text it does not know throws
/// ArgumentException instead of returning false. TryParseToken goes by the token's type alone and
/// reports failure with false.
/// </summary>
internal class TableLayoutConverter : sprើ<LanvoDex.General.Paper.Css.Model.TableLayout>
{
    public override string Format(LanvoDex.General.Paper.Css.Model.TableLayout layout)
    {
        switch (layout)
        {
            case LanvoDex.General.Paper.Css.Model.TableLayout.Fixed:
                return LanvoDex.Actions.PdfNamedAction.b("", 18);
            case LanvoDex.General.Paper.Css.Model.TableLayout.Auto:
                return LanvoDex.Actions.PdfNamedAction.b("", 18);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.TableLayout layout)
    {
        // ToLower uses the current culture, and a null text throws NullReferenceException here,
        // before any comparison.
        string lowered = text.ToLower();
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 1))
        {
            layout = LanvoDex.General.Paper.Css.Model.TableLayout.Auto;
            return true;
        }
        if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 1))
        {
            layout = LanvoDex.General.Paper.Css.Model.TableLayout.Fixed;
            return true;
        }
        // Text that matches neither string throws ArgumentException, so this TryParse never
        // returns false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }

    public override bool TryParseToken(Argument token, out LanvoDex.General.Paper.Css.Model.TableLayout layout)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType type = token.ᜅ();
        switch (type)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFixed:
                layout = LanvoDex.General.Paper.Css.Model.TableLayout.Fixed;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                layout = LanvoDex.General.Paper.Css.Model.TableLayout.Auto;
                return true;
            // For other token types, layout still gets Fixed, but the false result marks it as no
            // match.
            default:
                layout = LanvoDex.General.Paper.Css.Model.TableLayout.Fixed;
                return false;
        }
    }
}
