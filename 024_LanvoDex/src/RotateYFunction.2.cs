/// <summary>
/// Holds the angle of a CSS rotateY transform, fixed at construction. ToString passes
/// CssLength.jko, a spr2538.sol string and the angle to string.Format.
/// </summary>
internal class RotateYFunction : ITransformFunction {
    private float angle;

    public RotateYFunction(float value) : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.ROTATEY) {
        angle = value;
    }

    public float Angle {
        get {
            return angle;
        }
    }

    public override string ToString() {
        return string.Format(CssLength.jko, spr2538.sol(""), Angle);
    }
}
