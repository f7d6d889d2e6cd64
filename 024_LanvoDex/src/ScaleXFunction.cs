/// <summary>
/// Holds the factor of a scaleX transform function and renders it as text with a fixed format
/// culture.
/// </summary>
internal class ScaleXFunction : FunctionBase2
{
    private float amount;
    public ScaleXFunction(float amount)
        : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.SCALEX)
    {
        this.amount = amount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Amount()
    {
        return amount;
    }

    public override string ToString()
    {
        int key = 0;
        // The amount is read through Amount(), and CssFormat.Culture keeps number formatting
        // independent of the current locale.
        return string.Format(CssFormat.Culture, LanvoDex.Actions.PdfNamedAction.DecodeString("", key), Amount());
    }
}
