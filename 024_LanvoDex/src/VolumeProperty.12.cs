/// <summary>
/// Parses volume as either a number or percentage between 0 and 100, or a named Volume enum value.
/// The token type read from abgw() picks the path. Each failure throws at that same token, and
/// CreateInitial uses VolumeValue.amur().
/// </summary>
internal class VolumeProperty : CssProperty<VolumeValue> {
    internal VolumeProperty(ComponentValue nameToken, System.Collections.Generic.IList<ComponentValue> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Volume, nameToken, values) {
    }

    internal VolumeProperty(VolumeValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Volume, value) {
    }

    private VolumeProperty() {
    }

    internal override VolumeValue Parse(System.Collections.Generic.IList<ComponentValue> values) {
        CssValueParser parser = new CssValueParser(isz(), values);
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = parser.abgw().wwz();
        // Only Number and ValuePercent tokens take the numeric path. Every other token type,
        // lengths included, is tried as an enum name.
        if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Number || tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent) {
            CssLength length;
            // The CssTermParser is built with true. If it cannot convert the token into a
            // CssLength, the token is rejected.
            if (!new CssTermParser(true).__n5feceb66ffc86f38d952786c(parser.abgw(), out length)) {
                throw new CssSyntaxException(parser.abgw());
            }
            // Both ends are inclusive, so 0 and 100 pass while -1 or 100.5 throws.
            if (length.jdi() < 0f || length.jdi() > 100f) {
                throw new CssSyntaxException(parser.abgw());
            }
            return new VolumeValue(parser.abgw(), length);
        }
        LanvoDex.General.Paper.Css.Model.Volume volume;
        // A name that EnumParser cannot match to Volume throws; a match keeps both the token and
        // the enum value.
        if (!new EnumParser<LanvoDex.General.Paper.Css.Model.Volume>().__n5feceb66ffc86f38d952786c(parser.abgw(), out volume)) {
            throw new CssSyntaxException(parser.abgw());
        }
        return new VolumeValue(parser.abgw(), volume);
    }

    protected override CssProperty<VolumeValue> CreateEmpty() {
        return new VolumeProperty();
    }

    public static VolumeProperty CreateInitial() {
        return new VolumeProperty(VolumeValue.amur());
    }
}
