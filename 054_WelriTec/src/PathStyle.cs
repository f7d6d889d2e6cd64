/*
 * Holds the settings of one path: whether it is closed, its layer, its width and dash arrays, and
 * its points, all readable and writable through properties.
 */
using System.Drawing;

internal class PathStyle
{
	private bool isClosed;
	private int layer;
	private float[] widths;
	private float[] dashes;
	private PointF[] points;

	internal PathStyle(bool isClosed, int layer, float[] widths, float[] dashes, PointF[] points)
	{
		this.IsClosed = isClosed;
		this.Layer = layer;
		// Arrays are kept by reference, so later changes by the caller show through this style.
		this.Widths = widths;
		this.Dashes = dashes;
		this.Points = points;
	}

	/// <summary>
	/// Gives an open path on layer 0 with every array null, so readers must check the arrays for
	/// null before use.
	/// </summary>
	internal static PathStyle CreateEmpty()
	{
		return new PathStyle(false, 0, null, null, null);
	}

	internal bool IsClosed
	{
		get
		{
			return this.isClosed;
		}
		set
		{
			this.isClosed = value;
		}
	}

	internal int Layer
	{
		get
		{
			return this.layer;
		}
		set
		{
			this.layer = value;
		}
	}

	internal float[] Widths
	{
		get
		{
			return this.widths;
		}
		set
		{
			this.widths = value;
		}
	}

	internal float[] Dashes
	{
		get
		{
			return this.dashes;
		}
		set
		{
			this.dashes = value;
		}
	}

	internal PointF[] Points
	{
		get
		{
			return this.points;
		}
		set
		{
			this.points = value;
		}
	}
}
