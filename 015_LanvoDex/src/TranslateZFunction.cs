/// <summary>
/// Holds one distance for a translate Z function and writes it with a format string from
/// PdfNamedAction.b under CssLength.Culture, so the output does not depend on the current thread
/// culture.
/// </summary>
internal class TranslateZFunction : CssFunction {
    private float distance;
    public TranslateZFunction(float distance) : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.TRANSLATEZ) {
        this.distance = distance;
    }
    public float Distance() {
        return distance;
    }
    public override string ToString() {
        return string.Format(CssLength.Culture, LanvoDex.Actions.PdfNamedAction.b("", 15), new object[]{distance});
    }
}
