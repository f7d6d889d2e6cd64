/// <summary>
/// Parses the CSS widows value into a unitless CssLength inside CssValue2 and records the important
/// flag. Parse accepts only an integer token whose text fits an int and otherwise throws
/// ParseException2; Initial supplies the default of 2.
/// </summary>
internal class WidowsProperty : PropertyBase<CssValue2> {
    internal WidowsProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Widows, A_0, A_1) {
    }

    internal WidowsProperty(CssValue2 A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Widows, A_0) {
    }

    private WidowsProperty() {
    }

    internal override CssValue2 Parse(System.Collections.Generic.IList<CssToken> A_0) {
        TokenReader reader = new TokenReader(GetName(), A_0);
        reader.MoveNext();
        // The important flag is stored before the checks below, so it stays set even when they
        // throw.
        SetImportant(reader.IsImportant());
        if (reader.GetCurrent().GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.Integer) {
            throw new ParseException2(reader.GetCurrent());
        }
        int number;
        // An Integer token whose digits overflow int, such as 99999999999, is rejected here.
        if (!int.TryParse(reader.GetCurrent().GetText(), out number)) {
            throw new ParseException2(reader.GetCurrent());
        }
        return new CssValue2(reader.GetCurrent(), new CssLength(number, LanvoDex.General.Paper.Css.Model.CssUnitType.Number));
    }

    protected override PropertyBase<CssValue2> CreateEmpty() {
        return new WidowsProperty();
    }

    public static WidowsProperty Initial() {
        // The default comes from no source text, so it carries a default token.
        return new WidowsProperty(new CssValue2(CssToken.CreateDefault(), new CssLength(2f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
