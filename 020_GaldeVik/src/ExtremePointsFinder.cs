using System.Drawing;

/// <summary>
/// 点集的边界点
/// </summary>
internal class ExtremePointsFinder
{
	/// <summary>
	/// Y的Min
	/// </summary>
	public Point MinYPoint;

	/// <summary>
	/// Y的Max
	/// </summary>
	public Point MaxYPoint;

	/// <summary>
	/// X的Min
	/// </summary>
	public Point MinXPoint;

	/// <summary>
	/// X的Max
	/// </summary>
	public Point MaxXPoint;

	/// <summary>
	/// 边界检查
	/// </summary>
	/// <param name="src">源</param>
	protected void FindExtremePoints(LayoutNode src)
	{
		if (src.Entries.Count < 1)
			return;

		MinYPoint = (Point)(src.Entries[0]);
		MaxYPoint = (Point)(src.Entries[0]);
		MinXPoint = (Point)(src.Entries[0]);
		MaxXPoint = (Point)(src.Entries[0]);

		foreach (Point p in src.Entries)
		{
			if (p.Y < MinYPoint.Y)
				MinYPoint = p;
			if (p.Y > MaxYPoint.Y)
				MaxYPoint = p;
			if (p.X < MinXPoint.X)
				MinXPoint = p;
			if (p.X > MaxXPoint.X)
				MaxXPoint = p;
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="src">源</param>
	public ExtremePointsFinder(LayoutNode src)
	{
		FindExtremePoints(src);
	}
}
