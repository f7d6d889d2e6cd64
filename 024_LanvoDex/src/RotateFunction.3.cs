/*
 * Represents a CSS rotate function holding one float angle. ToString formats that angle through
 * the format provider exposed by CssLength3.kdq.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

class RotateFunction : CssFunction
{
    private float angle;

    public RotateFunction(float angle)
        : base(FunctionType.ROTATE)
    {
        this.angle = angle;
    }

    public float GetAngle()
    {
        return angle;
    }

    public override string ToString()
    {
        return string.Format(CssLength3.kdq, PdfNamedAction.b("", 11), new object[] { GetAngle() });
    }
}
