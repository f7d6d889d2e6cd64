/*
 * Holds the angle of a rotateY transform function and formats it in ToString with the CssLength3
 * format provider.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class RotateYFunction : CssFunction
{
    private float angle;

    public RotateYFunction(float aAngle)
        : base(FunctionType.ROTATEY)
    {
        angle = aAngle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Angle()
    {
        return angle;
    }

    public override string ToString()
    {
        return string.Format(CssLength3.FormatProvider, PdfNamedAction.b("", 7), Angle());
    }
}
