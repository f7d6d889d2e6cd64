/// <summary>
/// Matches when the base check ᜁ succeeds on the context's ᜁ() value, for any nth type, searching
/// backward.
/// </summary>
internal class BackwardMatcher : SelectorBase {
    public BackwardMatcher(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens) : base(token, tokens) {
    }
    internal override bool Matches(MatchContext context) {
        return ᜁ(context.ᜁ(), SelectorBase.NthType.Any, SelectorBase.Direction.Backward);
    }
}
