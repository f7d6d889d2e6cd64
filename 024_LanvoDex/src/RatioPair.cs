/// <summary>
/// Computes a ratio as ᜁ()'s GetRatio divided by ᜂ()'s for one context, and labels itself by
/// joining both around text from PdfNamedAction.b.
/// </summary>
internal class RatioPair : sprḹ {
    public RatioPair(sprẶ left, sprẶ right) : base(left, right) {
    }
    protected internal override double GetRatio(sprẐ context) {
        // With double division, a zero divisor gives infinity or NaN instead of throwing.
        return ᜁ().GetRatio(context) / ᜂ().GetRatio(context);
    }
    public override string BuildLabel() {
        int key = 7;
        return string.Concat((object)ᜁ(), (object)LanvoDex.Actions.PdfNamedAction.b("", key), (object)ᜂ());
    }
}
