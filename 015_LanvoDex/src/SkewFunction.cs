/// <summary>
/// Holds the X and Y skew angles of a skew function and formats them with CssLength.Culture rather
/// than the current thread culture.
/// </summary>
internal class SkewFunction : CssFunction {
    private float angleX;
    private float angleY;
    public SkewFunction(float angleX, float angleY) : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.SKEW) {
        this.angleX = angleX;
        this.angleY = angleY;
    }
    /// <summary>
    /// The one-angle form leaves the Y angle at 0.
    /// </summary>
    public SkewFunction(float angleX) : this(angleX, 0f) {
    }
    public float AngleX() {
        return angleX;
    }
    public float AngleY() {
        return angleY;
    }
    public override string ToString() {
        return string.Format(CssLength.Culture, LanvoDex.Actions.PdfNamedAction.b("", 7), new object[]{AngleX(), AngleY()});
    }
}
