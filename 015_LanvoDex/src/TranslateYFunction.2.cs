/*
 * Holds a translateY transform with a float offset that is fixed at construction. ToString formats
 * that offset using CssLength2.ᜂ as the format provider and a format string from PdfNamedAction.b.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class TranslateYFunction : Function
{
    private float offsetY;

    public TranslateYFunction(float offsetY) : base(FunctionType.TRANSLATEY)
    {
        this.offsetY = offsetY;
    }

    public float OffsetY
    {
        get
        {
            return offsetY;
        }
    }

    public override string ToString()
    {
        return string.Format(CssLength2.ᜂ, PdfNamedAction.b("", 19), new object[]
        {
            offsetY
        });
    }
}
