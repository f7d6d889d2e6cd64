/*
 * Plain data holder of four PointF positions, an integer angle and layer, and a visibility flag,
 * with no validation.
 */
using System.Drawing;

internal class ShapeLayout
{
	internal PointF Origin
	{
		get;
		set;
	}

	internal PointF Anchor
	{
		get;
		set;
	}

	internal PointF Center
	{
		get;
		set;
	}

	internal PointF Offset
	{
		get;
		set;
	}

	internal int Angle
	{
		get;
		set;
	}

	internal int Layer
	{
		get;
		set;
	}

	internal bool IsVisible
	{
		get;
		set;
	}
}
