/*
 * Holds the x, y and z of a CSS translate3d function, tagged TRANSLATE3D through the base
 * constructor. ToString fills a format string from PdfNamedAction.b with the three values, using
 * CssLength.Culture so numbers follow the same culture as lengths.
 */
using LanvoDex.General.Paper.Css.Model.Functions;

#pragma warning disable CS1591

internal class Translate3D : CssFunction
{
    private float x;

    private float y;

    private float z;

    public Translate3D(float x, float y, float z) : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.TRANSLATE3D)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public float X()
    {
        return this.x;
    }

    public float Y()
    {
        return this.y;
    }

    public float Z()
    {
        return this.z;
    }

    public override string ToString()
    {
        return string.Format(CssLength.Culture, LanvoDex.Actions.PdfNamedAction.b("", 12), new object[]
        { this.X(), this.Y(), this.Z() });
    }
}
