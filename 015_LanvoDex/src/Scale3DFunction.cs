/*
 * Holds the three scale factors of a scale3d transform function, fixed at construction and tagged
 * FunctionType.SCALE3D.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class Scale3DFunction : CssFunction
{
	private float scaleX;

	private float scaleY;

	private float scaleZ;

	public Scale3DFunction(float A_0, float A_1, float A_2) : base(FunctionType.SCALE3D)
	{
		this.scaleX = A_0;
		this.scaleY = A_1;
		this.scaleZ = A_2;
	}

	public float ScaleX
	{
		get
		{
			return this.scaleX;
		}
	}

	public float ScaleY
	{
		get
		{
			return this.scaleY;
		}
	}

	public float ScaleZ
	{
		get
		{
			return this.scaleZ;
		}
	}

	/// <summary>
	/// Formats with CssLength.Culture, using the pattern that PdfNamedAction.b returns for key 7,
	/// filled in X, Y, Z order.
	/// </summary>
	public override string ToString()
	{
		int b = 7;
		return string.Format(CssLength.Culture, PdfNamedAction.b("", b), new object[]
		{
			this.ScaleX,
			this.ScaleY,
			this.ScaleZ
		});
	}
}
