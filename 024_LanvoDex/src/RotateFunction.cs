/// <summary>
/// Holds the angle of a rotate transform function and renders it as text.
/// </summary>
internal class RotateFunction : FunctionBase2
{
    private float angle;
    public RotateFunction(float angle)
        : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.ROTATE)
    {
        this.angle = angle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Angle()
    {
        return angle;
    }

    public override string ToString()
    {
        int key = 1;
        // Formatting uses CssFormat.Culture, so the number's text does not depend on the machine's
        // locale.
        return string.Format(CssFormat.Culture, LanvoDex.Actions.PdfNamedAction.DecodeString("", key), Angle());
    }
}
