/*
 * A rotateY transform function that holds its angle; ToString formats that angle with
 * CssLength2.culture and a format string from PdfNamedAction.b.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

class RotateYFunction : TransformFunction
{
	private float m_angle;

	public RotateYFunction(float angle)
		: base(FunctionType.ROTATEY)
	{
		this.m_angle = angle;
	}

	public float Angle
	{
		get
		{
			return this.m_angle;
		}
	}

	public override string ToString()
	{
		int tempType = 1;
		return string.Format(CssLength2.culture, PdfNamedAction.b("", tempType), new object[] { this.Angle });
	}
}
