// translateX(length) of a CSS transform, as TransformProperty2 builds it (new TranslateXCommand(value));
// held by no folder. Shaped as its siblings scaleX()/translateY() (015 ScaleXFunction/TranslateYFunction).
using LanvoDex.General.Paper.Css.Model.Functions;

internal class TranslateXCommand : CssFunction
{
    private readonly float value;

    public TranslateXCommand(float value)
        : base(FunctionType.TRANSLATEX)
    {
        this.value = value;
    }

    public float Value()
    {
        return value;
    }

    public override string ToString()
    {
        return string.Format(CssLength.Culture, "translateX({0})", value);
    }
}
