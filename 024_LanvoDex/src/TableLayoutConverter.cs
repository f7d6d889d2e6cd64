/// <summary>
/// Converts TableLayout values to and from text and CSS tokens. FormatValue maps Fixed and Auto to
/// strings and throws ArgumentException for any other enum value. TryParseText lowercases its input
/// before comparing it with keyword strings. TryParseToken decides by token type alone.
/// </summary>
internal class TableLayoutConverter : sprឿ<LanvoDex.General.Paper.Css.Model.TableLayout>
{
    public override string FormatValue(LanvoDex.General.Paper.Css.Model.TableLayout value)
    {
        LanvoDex.General.Paper.Css.Model.TableLayout tableLayout = value;
        if (tableLayout != LanvoDex.General.Paper.Css.Model.TableLayout.Fixed)
        {
            if (tableLayout != LanvoDex.General.Paper.Css.Model.TableLayout.Auto)
            {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        }
        else
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        }
    }

    public override bool TryParseText(string text, out LanvoDex.General.Paper.Css.Model.TableLayout result)
    {
        // A null text throws NullReferenceException from ToLower(); the lowercase result itself is
        // never null.
        string lowered;
        if ((lowered = text.ToLower()) != null)
        {
            if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 4))
            {
                result = LanvoDex.General.Paper.Css.Model.TableLayout.Auto;
                return true;
            }
            if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 4))
            {
                result = LanvoDex.General.Paper.Css.Model.TableLayout.Fixed;
                return true;
            }
        }
        // Unrecognised text throws ArgumentException instead of returning false, so callers see
        // either true or an exception.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }

    public override bool TryParseToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.TableLayout result)
    {
        // The token type is read once and only the KeywordFixed and KeywordAuto types are
        // accepted.
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ᜅ();
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFixed)
        {
            result = LanvoDex.General.Paper.Css.Model.TableLayout.Fixed;
            return true;
        }
        // Other token types return false, with result set to Fixed only because an out parameter
        // must be assigned.
        if (tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            result = LanvoDex.General.Paper.Css.Model.TableLayout.Fixed;
            return false;
        }
        result = LanvoDex.General.Paper.Css.Model.TableLayout.Auto;
        return true;
    }
}
