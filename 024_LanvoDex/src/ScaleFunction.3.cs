/// <summary>
/// Holds the horizontal and vertical factors of a CSS scale transform, fixed at construction. The
/// one-argument constructor uses one factor for both, so ScaleFunction(2) equals ScaleFunction(2,
/// 2). ToString formats both factors using CssLength.jko.
/// </summary>
internal class ScaleFunction : ITransformFunction {
    private float scaleX;
    private float scaleY;

    public ScaleFunction(float x, float y) : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.SCALE) {
        scaleX = x;
        scaleY = y;
    }

    public ScaleFunction(float scale) : this(scale, scale) {
    }

    public float ScaleX {
        get {
            return scaleX;
        }
    }

    public float ScaleY {
        get {
            return scaleY;
        }
    }

    public override string ToString() {
        return string.Format(CssLength.jko, spr2538.sol(""), ScaleX, ScaleY);
    }
}
