// scaleY(factor) of a CSS transform, as TransformProperty2 builds it (new ScaleYCommand(value)); held
// by no folder. Shaped as its siblings scaleX()/translateY() (015 ScaleXFunction/TranslateYFunction).
using LanvoDex.General.Paper.Css.Model.Functions;

internal class ScaleYCommand : CssFunction
{
    private readonly float value;

    public ScaleYCommand(float value)
        : base(FunctionType.SCALEY)
    {
        this.value = value;
    }

    public float Value()
    {
        return value;
    }

    public override string ToString()
    {
        return string.Format(CssLength.Culture, "scaleY({0})", value);
    }
}
