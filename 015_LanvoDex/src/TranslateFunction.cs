/*
 * Holds the X and Y offsets of a translate transform function, fixed at construction and tagged
 * FunctionType.TRANSLATE.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class TranslateFunction : CssFunction
{
	private float translateX;

	private float translateY;

	public TranslateFunction(float A_0, float A_1) : base(FunctionType.TRANSLATE)
	{
		this.translateX = A_0;
		this.translateY = A_1;
	}
	
	/// <summary>
	/// With one argument, Y becomes zero. For example, TranslateFunction(5f) gives X = 5 and Y = 0.
	/// </summary>
	public TranslateFunction(float A_0) : this(A_0, 0f)
	{
	}

	public float TranslateX
	{
		get
		{
			return this.translateX;
		}
	}

	public float TranslateY
	{
		get
		{
			return this.translateY;
		}
	}

	/// <summary>
	/// Formats with CssLength.Culture, using the pattern from PdfNamedAction.b for key 19, filled
	/// in X then Y.
	/// </summary>
	public override string ToString()
	{
		int b = 19;
		return string.Format(CssLength.Culture, PdfNamedAction.b("", b), new object[]
		{
			this.TranslateX,
			this.TranslateY
		});
	}
}
