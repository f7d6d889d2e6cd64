using System.Drawing;

/// <summary>
/// Provide four vertex's raw data
/// </summary>
internal struct QuadPoints
{
	PointF topLeft;
	PointF topRight;
	PointF bottomLeft;
	PointF bottomRight;

	/// <summary>
	/// vertex 1
	/// </summary>
	public PointF TopLeft
	{
		get
		{
			return this.topLeft;
		}
		set
		{
			this.topLeft = value;
		}
	}

	/// <summary>
	/// vertex 2
	/// </summary>
	public PointF TopRight
	{
		get
		{
			return this.topRight;
		}
		set
		{
			this.topRight = value;
		}
	}

	/// <summary>
	/// vertex 3
	/// </summary>
	public PointF BottomLeft
	{
		get
		{
			return this.bottomLeft;
		}
		set
		{
			this.bottomLeft = value;
		}
	}

	/// <summary>
	/// vertex 4
	/// </summary>
	public PointF BottomRight
	{
		get
		{
			return this.bottomRight;
		}
		set
		{
			this.bottomRight = value;
		}
	}
}
