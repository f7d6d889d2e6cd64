/*
 * Transform function of type TRANSLATEY that holds one float. ToString reads the field directly,
 * which gives the same value as Value(). It formats with CssLength2.culture, so the output does
 * not depend on the thread culture.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class TranslateYFunction : TransformFunction
{
    private float value;
    public TranslateYFunction(float value)
        : base(FunctionType.TRANSLATEY)
    {
        this.value = value;
    }

    public float Value()
    {
        return this.value;
    }

    public override string ToString()
    {
        int num = 15;
        return string.Format(CssLength2.culture, PdfNamedAction.b("", num), new object[] { this.value });
    }
}
