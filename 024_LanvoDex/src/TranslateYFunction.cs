/// <summary>
/// Holds the offset of a translateY transform function and renders it as text using a fixed format
/// culture.
/// </summary>
internal class TranslateYFunction : FunctionBase2
{
    private float amount;

    public TranslateYFunction(float amount)
        : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.TRANSLATEY)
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
        int key = 15;
        // Reads the field directly rather than through Amount(); both give the same value.
        // CssFormat.Culture keeps the output locale-independent.
        return string.Format(CssFormat.Culture, LanvoDex.Actions.PdfNamedAction.DecodeString("", key), amount);
    }
}
