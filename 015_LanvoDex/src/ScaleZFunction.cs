/*
 * Represents a CSS function carrying one float z scale, which ToString formats using
 * CssLength.Culture.
 */
using LanvoDex.General.Paper.Css.Model.Functions;

internal class ScaleZFunction : CssFunction
{
	private float scale;

	public float ScaleZ()
	{
		return scale;
	}

	public override string ToString()
	{
		return string.Format(CssLength.Culture, LanvoDex.Actions.PdfNamedAction.b("", 5), scale);
	}

	public ScaleZFunction(float scale)
		: base(FunctionType.SCALEZ)
	{
		this.scale = scale;
	}
}
