/// <summary>
/// Divides the evaluated numerator condition by the evaluated denominator condition in a context;
/// ToString joins both operands around a separator string.
/// </summary>
internal class RatioValue : ActionBase {
    public RatioValue(Condition numerator, Condition denominator) : base(numerator, denominator) {
    }
    protected internal override double Ratio(RenderContext3 context) {
        return meo().Evaluate(context) / mep().Evaluate(context);
    }
    public override string ToString() {
        int num = 9;
        return string.Concat(meo(), LanvoDex.Actions.PdfNamedAction.b("", num), mep());
    }
}
