/*
 * Parses ruby span by running a ValueParser2 over the tokens and wrapping its value in a
 * UniversalSelector; Initial builds one with UniversalSelector.Create.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class RubySpanProperty : TypedProperty<UniversalSelector> {
    internal RubySpanProperty(TokenReader word, IList<TokenReader> words) : base(PropertyType.RubySpan, word, words) {
    }
    internal RubySpanProperty(UniversalSelector word) : base(PropertyType.RubySpan, word) {
    }
    private RubySpanProperty() {
    }
    internal override UniversalSelector Header(IList<TokenReader> words) {
        ValueParser2 p = new ValueParser2(GetToken(), words);
        // The tokens are parsed first, and the resulting value is what gets wrapped.
        p.Parse();
        return new UniversalSelector(p.GetValue());
    }
    protected override TypedProperty<UniversalSelector> CreateEmpty() {
        return new RubySpanProperty();
    }
    public static RubySpanProperty Initial() {
        return new RubySpanProperty(UniversalSelector.Create());
    }
}
