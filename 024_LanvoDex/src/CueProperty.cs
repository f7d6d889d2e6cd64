/// <summary>
/// Expands the cue shorthand into a cue-before and a cue-after declaration, each built from one
/// token. ParseValue takes one or two tokens and appends both longhands to the list it was given.
/// InitialValue supplies both longhands at their own defaults.
/// </summary>
internal class CueProperty : ListPropertyBase {
    internal CueProperty(TokenReader nameToken, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Cue, nameToken, tokens) {
    }
    private CueProperty() {
    }
    protected override DeclarationList ParseValue(System.Collections.Generic.IList<TokenReader> tokens, DeclarationList declarations) {
        // A single token is used for both sides, so before and after get the same value.
        if (tokens.Count == 1) {
            declarations.Add(new CueBeforeProperty(NameToken(), new TokenReader[] { tokens[0] }));
            declarations.Add(new CueAfterProperty(NameToken(), new TokenReader[] { tokens[0] }));
        } else if (tokens.Count == 2) {
            declarations.Add(new CueBeforeProperty(NameToken(), new TokenReader[] { tokens[0] }));
            declarations.Add(new CueAfterProperty(NameToken(), new TokenReader[] { tokens[1] }));
        } else {
            throw new CssParseException(NameToken());
        }
        return declarations;
    }
    protected override DeclarationList InitialValue() {
        DeclarationList list = new DeclarationList();
        list.Add(CueBeforeProperty.CreateDefault());
        list.Add(CueAfterProperty.CreateDefault());
        return list;
    }
    protected override TypedProperty<CommaSeparatedList> CreateInstance() {
        return new CueProperty();
    }
}
