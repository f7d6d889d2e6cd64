/*
 * Extends the byte grid with four corner points, a scale, a layer number and X/Y offsets, all
 * carried over when a grid is copied. The copy constructor lets the base duplicate the cell array
 * and then copies every added field, and Clone builds on it. The get_/set_ method pairs read and
 * write the corner and scale fields directly.
 */
using System.Drawing;

internal class AnnotatedGrid : Grid
{
	protected internal Point TopLeft = new Point(0, 0);

	protected internal Point TopRight = new Point(0, 0);

	protected internal Point BottomLeft = new Point(0, 0);

	protected internal Point BottomRight = new Point(0, 0);

	protected internal double Scale;

	public int Layer = 1;

	public double OffsetX;

	public double OffsetY;

	public AnnotatedGrid(int width, int height)
		: base(width, height)
	{
	}

	public AnnotatedGrid(byte[,] cells, int width, int height)
		: base(cells, width, height)
	{
	}

	public AnnotatedGrid(AnnotatedGrid source)
		: base(source)
	{
		// Point is a value type, so these assignments give the copy its own corners, and later
		// changes to either grid's corners leave the other unchanged.
		TopLeft = source.TopLeft;
		TopRight = source.TopRight;
		BottomLeft = source.BottomLeft;
		BottomRight = source.BottomRight;
		Scale = source.Scale;
		Layer = source.Layer;
		OffsetX = source.OffsetX;
		OffsetY = source.OffsetY;
	}

	/// <summary>
	/// This hides the base Clone rather than overriding it, so a call through a Grid-typed
	/// reference returns a plain Grid without the corner, scale, layer or offset values.
	/// </summary>
	public new object Clone()
	{
		return new AnnotatedGrid(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Point get_TopLeft()
	{
		return TopLeft;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_TopLeft(Point value)
	{
		TopLeft = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Point get_TopRight()
	{
		return TopRight;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_TopRight(Point value)
	{
		TopRight = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Point get_BottomLeft()
	{
		return BottomLeft;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_BottomLeft(Point value)
	{
		BottomLeft = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Point get_BottomRight()
	{
		return BottomRight;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_BottomRight(Point value)
	{
		BottomRight = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double get_Scale()
	{
		return Scale;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void set_Scale(double value)
	{
		Scale = value;
	}
}
