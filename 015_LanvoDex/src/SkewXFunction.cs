/*
 * Holds the one number of a CSS skewX() transform function, tagged FunctionType.SKEWX, and formats
 * it through a format string with CssLength.Culture rather than the thread culture.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class SkewXFunction : CssFunction
{
    private float angle;

    public SkewXFunction(float number) : base(FunctionType.SKEWX)
    {
        angle = number;
    }

    public float Angle()
    {
        return angle;
    }

    public override string ToString()
    {
        return string.Format((IFormatProvider)CssLength.Culture, PdfNamedAction.DecryptString("", 3), new object[] { angle });
    }
}
