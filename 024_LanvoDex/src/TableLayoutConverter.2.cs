/// <summary>
/// Converts the table layout value to and from CSS. ToCss writes "fixed" or "auto" for the two
/// known values and throws ArgumentException for any other value. TryParse lowercases the input,
/// accepts only those two keywords and throws ArgumentException for anything else instead of
/// returning false. TryRead checks the reader's ᜅ() token type: the KeywordFixed and KeywordAuto
/// tokens give Fixed or Auto with true, and any other token gives false with Fixed as the output
/// value.
/// </summary>
internal class TableLayoutConverter : sprើ<LanvoDex.General.Paper.Css.Model.TableLayout>
{
    public override string ToCss(LanvoDex.General.Paper.Css.Model.TableLayout A_0)
    {
        switch (A_0)
        {
        case LanvoDex.General.Paper.Css.Model.TableLayout.Fixed:
            return "fixed";
        case LanvoDex.General.Paper.Css.Model.TableLayout.Auto:
            return "auto";
        default:
            throw new System.ArgumentException("resources/InvalidOperationException/DisplayOnlyEnum");
        }
    }

    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.TableLayout A_1)
    {
        string text;
        if ((text = A_0.ToLower()) != null)
        {
            if (text == "fixed")
            {
                A_1 = LanvoDex.General.Paper.Css.Model.TableLayout.Auto;
                return true;
            }
            if (text == "auto")
            {
                A_1 = LanvoDex.General.Paper.Css.Model.TableLayout.Fixed;
                return true;
            }
        }
        throw new System.ArgumentException("resources/InvalidOperationException/NotFound");
    }

    public override bool TryRead(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.TableLayout A_1)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = A_0.ᜅ();
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFixed)
        {
            A_1 = LanvoDex.General.Paper.Css.Model.TableLayout.Fixed;
            return true;
        }
        if (tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            A_1 = LanvoDex.General.Paper.Css.Model.TableLayout.Fixed;
            return false;
        }
        A_1 = LanvoDex.General.Paper.Css.Model.TableLayout.Auto;
        return true;
    }

    public TableLayoutConverter()
    {
    }
}
