/// <summary>
/// Evaluates a named action by running a fixed chain of checks on context.ajco() and returning
/// false at the first one that fails. Only after every earlier check passes does it fetch a value,
/// lowercase it and accept it if it equals either of two values.
/// </summary>
internal class NamedActionMatcher : ActionMatcherBase {
    public NamedActionMatcher(CssTerm term) : base(term) {
    }
    internal override bool EvaluateNamedAction(ActionContext2 context) {
        // The same key is passed to every b call in this method.
        int key = 1;
        if (!context.ajco().iyl().Equals(LanvoDex.Actions.PdfNamedAction.b("\u0627", key))) {
            return false;
        }
        if (!NameUtil.izx(context.ajco(), LanvoDex.Actions.PdfNamedAction.b("\u0626", key))) {
            return false;
        }
        // Either call passing is enough; this step fails only when both are false.
        if (!NameUtil.__n7902699be42c8a8e46fbbb45(context.ajco(), LanvoDex.Actions.PdfNamedAction.b("\u061A", key), LanvoDex.Actions.PdfNamedAction.b("", key))
            && !NameUtil.__n7902699be42c8a8e46fbbb45(context.ajco(), LanvoDex.Actions.PdfNamedAction.b("\u0607", key), LanvoDex.Actions.PdfNamedAction.b("", key))) {
            return false;
        }
        if (!NameUtil.izx(context.ajco(), LanvoDex.Actions.PdfNamedAction.b("\u060A", key))) {
            return false;
        }
        // Only the fetched value is lowercased; the strings it is compared with are used exactly
        // as b returns them.
        string name = NameUtil.__n7902699be42c8a8e46fbbb45(context.ajco(), LanvoDex.Actions.PdfNamedAction.b("\u061A", key)).ToLower();
        if (name.Equals(LanvoDex.Actions.PdfNamedAction.b("\u0600", key))) {
            return true;
        }
        // Reuses the b argument from the first call of the either-or check.
        return name.Equals(LanvoDex.Actions.PdfNamedAction.b("\u061A", key));
    }
}
