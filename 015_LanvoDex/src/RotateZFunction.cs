/*
 * Represents the rotateZ transform function holding one float angle, which ToString formats with
 * CssLength.Culture into the decoded function text.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

class RotateZFunction: CssFunction
{
    private float angle;

    public RotateZFunction(float A_0)
        : base(FunctionType.ROTATEZ)
    {
        angle = A_0;
    }

    public float Angle()
    {
        return angle;
    }

    public override string ToString()
    {
        int nameLength = 9;
        return string.Format(CssLength.Culture, PdfNamedAction.DecodeName("", nameLength), new object[] { Angle() });
    }
}
