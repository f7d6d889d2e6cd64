/// <summary>
/// Holds the single angle of a ROTATEY transform function and renders it as text using the
/// NumberFormats.Invariant provider, so the output does not depend on the current culture.
/// </summary>
internal class RotateYFunction : FunctionBase2 {
    private float angle;
    public RotateYFunction(float angle) : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.ROTATEY) {
        this.angle = angle;
    }
    public float Angle() {
        return angle;
    }
    public override string ToString() {
        return string.Format(NumberFormats.Invariant, LanvoDex.Actions.PdfNamedAction.b("", 15), new object[]{Angle()});
    }
}
