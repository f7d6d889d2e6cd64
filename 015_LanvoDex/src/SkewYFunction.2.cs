/// <summary>
/// Stores a skew angle for the SKEWY function type; ToString formats it with CssFormat.Provider
/// through a format string obtained from PdfNamedAction.b.
/// </summary>
class SkewYFunction : CssFunction
{
    public SkewYFunction(float angle) : 
            base(
                LanvoDex.General.Paper.Css.Model.Functions.FunctionType.SKEWY)
    {
        this.angle = angle;
    }
    
    public float Angle()
    {
        return angle;
    }
    
    public override string ToString()
    {
        return string.Format(
                CssFormat.Provider, LanvoDex.Actions.PdfNamedAction.b(string.Empty, 
                14), angle);
    }

    private float angle;
}
