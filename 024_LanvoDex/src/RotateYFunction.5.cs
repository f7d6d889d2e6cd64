/*
 * Holds the angle of a CSS rotateY transform function and formats it back to text with the CSS
 * number format provider.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class RotateYFunction : CssFunctionBase
{
	private float angle;

	public float Angle
	{
		get
		{
			return angle;
		}
	}

	public RotateYFunction(float angle)
		: base(FunctionType.ROTATEY)
	{
		this.angle = angle;
	}

	public override string ToString()
	{
		int key = 8;
		return string.Format(CssLength.FormatProvider, PdfNamedAction.b("", key), Angle);
	}
}
