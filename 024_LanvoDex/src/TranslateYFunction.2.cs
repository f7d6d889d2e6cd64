/// <summary>
/// Holds a vertical translation amount, tagged TRANSLATEY through the base constructor; ToString
/// formats it with CssLength.jko as provider and a format string from PdfNamedAction.b.
/// </summary>
internal class TranslateYFunction : ITransformFunction {
    private float translateY;

    public TranslateYFunction(float value) : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.TRANSLATEY) {
        translateY = value;
    }

    public float GetTranslateY() {
        return translateY;
    }

    public override string ToString() {
        return string.Format((System.IFormatProvider)CssLength.jko, LanvoDex.Actions.PdfNamedAction.b("", 10), new object[]{translateY});
    }
}
