/// <summary>
/// Expands the overflow shorthand into separate OverflowX and OverflowY declarations added to the
/// given ValueList. One token is passed whole to both axes. Two tokens are either a value plus an
/// importance marker or one value per axis. Any other count throws. CreateDefaults supplies each
/// axis's own default.
/// </summary>
internal class OverflowXProperty : RuleBlock {
    internal OverflowXProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, name, tokens) {
    }
    private OverflowXProperty() {
    }
    protected override ValueList Parse(System.Collections.Generic.IList<CssToken> tokens, ValueList values) {
        // A single token applies to both axes, and the same list instance is handed to both
        // declarations.
        if (tokens.Count == 1)
        {
            values.Add((CssTerm)new OverflowXDeclaration(NameToken(), tokens));
            values.Add((CssTerm)new OverflowYDeclaration(NameToken(), tokens));
            return values;
        }
        if (tokens.Count != 2)
        {
            // The error points at the third token, the first one that does not fit.
            throw new ParseException2(tokens[2]);
        }
        TokenReader reader = new TokenReader(NameToken(), tokens);
        reader.ReadImportant();
        // When the reader finds the second token to be an importance marker, the one real value
        // goes to both axes.
        if (reader.IsImportant())
        {
            values.Add((CssTerm)new OverflowXDeclaration(NameToken(), new CssToken[] { reader.ValueToken() }));
            values.Add((CssTerm)new OverflowYDeclaration(NameToken(), new CssToken[] { reader.ValueToken() }));
        }
        else
        {
            // Otherwise the pair is positional. For "hidden scroll", X gets hidden and Y gets
            // scroll.
            values.Add((CssTerm)new OverflowXDeclaration(NameToken(), new CssToken[] { tokens[0] }));
            values.Add((CssTerm)new OverflowYDeclaration(NameToken(), new CssToken[] { tokens[1] }));
        }
        return values;
    }
    /// <summary>
    /// Defaults are added in the same X-then-Y order that Parse uses.
    /// </summary>
    protected override ValueList CreateDefaults() {
        return new ValueList
        {
            (CssTerm)OverflowXDeclaration.CreateDefault(),
            (CssTerm)OverflowYDeclaration.CreateDefault()
        };
    }
    protected override PropertyBase<CssValue> CreateInstance() {
        return new OverflowXProperty();
    }
}
