/// <summary>
/// Counter-reset property holding a CounterResetValue. Header builds that value from the declared
/// tokens, and both Default and a leading none keyword give CounterResetValue.None().
/// </summary>
internal class CounterResetProperty : TypedProperty<CounterResetValue> {
    internal CounterResetProperty(TokenReader nameToken, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.CounterReset, nameToken, tokens) {
    }
    private CounterResetProperty() {
    }
    internal CounterResetProperty(CounterResetValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.CounterReset, value) {
    }
    internal override CounterResetValue Header(System.Collections.Generic.IList<TokenReader> tokens) {
        ValueParser2 parser = new ValueParser2(NameToken(), tokens);
        // Only the first token is read here. If it is the none keyword, the value becomes None and
        // any further tokens are ignored. Otherwise the full token list, including that first
        // token, is passed to CounterResetValue.
        if (parser.Next().GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
            return CounterResetValue.None();
        }
        return new CounterResetValue(tokens);
    }
    protected override TypedProperty<CounterResetValue> CreateEmpty() {
        return new CounterResetProperty();
    }
    public static CounterResetProperty Default() {
        return new CounterResetProperty(CounterResetValue.None());
    }
}
