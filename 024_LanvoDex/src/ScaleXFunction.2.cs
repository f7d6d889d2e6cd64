/*
 * Holds one float scale factor for a SCALEX function and formats it with the invariant culture, so
 * the decimal separator does not depend on locale.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class ScaleXFunction : FunctionBase
{
	// Fields
	private float _value;

	// Methods
	// constructor
	public ScaleXFunction(float value) : base(FunctionType.SCALEX)
	{
		this._value = value;
	}

	public float ScaleX
	{
		get
		{
			return this._value;
		}
	}

	public override string ToString()
	{
		return string.Format(FormatCulture.Invariant, PdfNamedAction.b("", 18), new object[] { this.ScaleX });
	}
}
