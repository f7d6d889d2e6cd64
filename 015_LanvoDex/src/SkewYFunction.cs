/*
 * Represents the skewY transform function holding one float angle, which ToString writes out
 * through the decoded format using CssLength.Culture.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

class SkewYFunction: CssFunction
{
    private float angle;

    public SkewYFunction(float A_0)
        : base(FunctionType.SKEWY)
    {
        angle = A_0;
    }

    public float Angle()
    {
        return angle;
    }

    public override string ToString()
    {
        int nameLength = 19;
        return string.Format(CssLength.Culture, PdfNamedAction.DecodeName("", nameLength), new object[] { angle });
    }
}
