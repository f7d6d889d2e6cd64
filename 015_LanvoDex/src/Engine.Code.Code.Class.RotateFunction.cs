/*
 * Transform function of type ROTATE that holds one float. ToString writes that float into a fixed
 * pattern. It formats with CssLength2.culture and not the current thread culture, so the decimal
 * separator depends only on that culture.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class RotateFunction : TransformFunction
{
    private float value;
    public RotateFunction(float value)
        : base(FunctionType.ROTATE)
    {
        this.value = value;
    }

    public float Value()
    {
        return this.value;
    }

    public override string ToString()
    {
        int num = 17;
        return string.Format(CssLength2.culture, PdfNamedAction.b("", num), new object[] { this.Value() });
    }
}
