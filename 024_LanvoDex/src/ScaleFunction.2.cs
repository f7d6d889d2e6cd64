/*
 * Holds a scale transform function with separate horizontal and vertical factors.
 */
using LanvoDex.General.Paper.Css.Model.Functions;

internal class ScaleFunction : FunctionBase
{
	private float _x;
	private float _y;

	public ScaleFunction(float x, float y)
		: base(FunctionType.SCALE)
	{
		_x = x;
		_y = y;
	}

	/// <summary>
	/// A single factor scales both axes equally, so ScaleFunction(2) stores 2 for both ScaleX and
	/// ScaleY.
	/// </summary>
	public ScaleFunction(float xy)
		: this(xy, xy)
	{

	}

	public float ScaleX
	{
		 get
		{
			return _x;
		}
	}

	public float ScaleY
	{
		get
		{
			return _y;
		}
	}

	public override string ToString()
	{
		// Uses ComputedLength.FormatForDB as the format provider; ScaleFunction(2) gives scale(2,
		// 2).
		return string.Format(ComputedLength.FormatForDB, "scale({0}, {1})", this.ScaleX, this.ScaleY);
	}
}
