using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

/// <summary>
/// Transform function of type SCALEX that holds one float. ToString writes it into a fixed pattern
/// with CssLength2.culture, so the output does not vary with the current thread culture.
/// </summary>
internal class ScaleXFunction : TransformFunction
{
    private float value;
    public ScaleXFunction(float value)
        : base(FunctionType.SCALEX)
    {
        this.value = value;
    }

    public float Value()
    {
        return this.value;
    }

	public override string ToString()
	{
		int num = 7;
		return string.Format(CssLength2.culture, PdfNamedAction.b("", num), new object[1] { Value() });
    }
}
