/*
 * Holds the horizontal and vertical factors of a scale transform and formats them as text with
 * CssLength.Culture.
 */
using LanvoDex.General.Paper.Css.Model.Functions;

//<summary>Represents scale functions.</summary>
internal class ScaleCommand : CssFunction
{
    float sx;
    float sy;

    public ScaleCommand(float scaleX, float scaleY) : base(FunctionType.SCALE)
    {
        this.sx = scaleX;
        this.sy = scaleY;
    }

    /// <summary>
    /// Uniform scaling, so ScaleCommand(2) stores sx = 2 and sy = 2.
    /// </summary>
    public ScaleCommand(float scale) : this(scale, scale)
    {

    }
    /// <summary>Horizontal scalling fraction.</summary>
    public float ScaleX()
    {
        return sx;
    }

    //<summary>Vertical scalling fraction.</summary>
    public float ScaleY()
    {
        return sy;
    }

    public override string ToString()
    {
        // CssLength.Culture keeps the number formatting independent of the current thread culture.
        return string.Format(CssLength.Culture, LanvoDex.Actions.PdfNamedAction.b("", 11), this.ScaleX(), this.ScaleY());
    }
}
