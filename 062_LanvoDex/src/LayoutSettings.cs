/*
 * Holds four coordinates (X, Y, Width, Height), each paired with its own LayoutMode, plus one
 * LayoutTarget. Every property is a plain get/set with no validation or cross-checking between
 * values.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class LayoutSettings
{
	/// <summary>
	/// All four modes start as LayoutMode.Factor and the target as LayoutTarget.Outer, so a new
	/// instance has these defaults, with every coordinate at zero until set.
	/// </summary>
	private LayoutMode xMode = LayoutMode.Factor;

	private LayoutTarget target = LayoutTarget.Outer;

	private LayoutMode widthMode = LayoutMode.Factor;

	private LayoutMode yMode = LayoutMode.Factor;

	private LayoutMode heightMode = LayoutMode.Factor;

	private double x;

	private double y;

	private double width;

	private double height;

	public double X
	{
		get { return x; }
		set { x = value; }
	}

	public LayoutMode XMode
	{
		get { return xMode; }
		set { xMode = value; }
	}

	public LayoutTarget Target
	{
		get { return target; }
		set { target = value; }
	}

	public double Y
	{
		get { return y; }
		set { y = value; }
	}

	public LayoutMode HeightMode
	{
		get { return heightMode; }
		set { heightMode = value; }
	}

	public double Width
	{
		get { return width; }
		set { width = value; }
	}

	public LayoutMode WidthMode
	{
		get { return widthMode; }
		set { widthMode = value; }
	}

	public double Height
	{
		get { return height; }
		set { height = value; }
	}

	public LayoutMode YMode
	{
		get { return yMode; }
		set { yMode = value; }
	}
}
