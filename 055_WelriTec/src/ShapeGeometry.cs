/*
 * Stores points, an integer size and a hidden flag for a shape as plain settable properties.
 * PointF is a value type, so the getters return copies, and changing X or Y on a returned point
 * does not alter the stored one.
 */
using System.Drawing;

internal class ShapeGeometry
{
	private PointF origin;

	private PointF center;

	private PointF start;

	private PointF end;

	private int width;

	private int height;

	private bool isHidden;

	internal PointF Origin
	{
		get
		{
			return origin;
		}
		set
		{
			origin = value;
		}
	}

	internal PointF Center
	{
		get
		{
			return center;
		}
		set
		{
			center = value;
		}
	}

	internal PointF Start
	{
		get
		{
			return start;
		}
		set
		{
			start = value;
		}
	}

	internal PointF End
	{
		get
		{
			return end;
		}
		set
		{
			end = value;
		}
	}

	internal int Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	internal int Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	internal bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}
}
