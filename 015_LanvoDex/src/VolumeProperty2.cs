/// <summary>
/// Parses volume into a VolumeRule from the first declared token. A number or percentage must lie
/// from 0 to 100, and any other token is looked up as a Volume keyword; the initial value is
/// VolumeRule.CreateDefault.
/// </summary>
internal class VolumeProperty2 : CssPropertyValue<VolumeRule> {
    internal VolumeProperty2(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Volume, name, values) {
    }
 
    internal VolumeProperty2(VolumeRule value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Volume, value) {
    }
 
    private VolumeProperty2() {
    }
 
    internal override VolumeRule ParseValue(System.Collections.Generic.IList<Token> values) {
        DeclarationValues declaration = new DeclarationValues(this.Reader(), values);
        LanvoDex.General.Paper.Css.Parser.TokenType kind = declaration.FirstValue.Kind;
        // Numbers and percentages share one range check, so 80 is kept while 120 or -5 throw with
        // the token.
        if (kind == LanvoDex.General.Paper.Css.Parser.TokenType.Number || kind == LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent) {
            CssLength length;
            if (!new CssValueParser(true).TryParse(declaration.FirstValue, out length))
                throw new UnexpectedTokenException(declaration.FirstValue);
            if (length.Value() < 0f || length.Value() > 100f)
                throw new UnexpectedTokenException(declaration.FirstValue);
            return new VolumeRule(declaration.FirstValue, length);
        }
        // Tokens of every other kind go to ValueReader, and one it cannot map to a Volume member
        // throws with the token.
        LanvoDex.General.Paper.Css.Model.Volume volume;
        if (new ValueReader<LanvoDex.General.Paper.Css.Model.Volume>().TryParse(declaration.FirstValue, out volume))
            return new VolumeRule(declaration.FirstValue, volume);
        else
            throw new UnexpectedTokenException(declaration.FirstValue);
    }
    protected override CssPropertyValue<VolumeRule> CreateInstance() {
        return new VolumeProperty2();
    }
 
    public static VolumeProperty2 CreateInitial() {
        return new VolumeProperty2(VolumeRule.CreateDefault());
    }
}
