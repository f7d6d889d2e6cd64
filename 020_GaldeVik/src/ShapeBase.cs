using System.Drawing;

/// <summary>
/// 联合条码
/// </summary>
internal class ShapeBase
{
	#region 变量
	/// <summary>
	/// 子行数
	/// </summary>
	public double Weight2 = 0;

	/// <summary>
	/// 上边线
	/// </summary>
	public LineVector TopEdge = null;

	/// <summary>
	/// 右边线
	/// </summary>
	public LineVector RightEdge = null;
	
	/// <summary>
	/// 下边线
	/// </summary>
	public LineVector BottomEdge = null;

	/// <summary>
	/// 左边线
	/// </summary>
	public LineVector LeftEdge = null;

	/// <summary>
	/// (0,0)点
	/// </summary>
	public System.Drawing.Point Origin2 = new System.Drawing.Point(0,0);
	
	/// <summary>
	/// (宽,0)点
	/// </summary>
	public Point Center = new Point(0,0);
	
	/// <summary>
	/// (0,高)点
	/// </summary>
	public Point Anchor = new Point(0,0);
	
	/// <summary>
	/// (宽,高)点
	/// </summary>
	public Point Offset = new Point(0,0);

	/// <summary>
	/// 当前点(0,0)到(宽,0)的长度
	/// </summary>
	public double MinValue;

	/// <summary>
	/// 当前点(0,0)到(0,高)的长度
	/// </summary>
	public double MaxValue;
	#endregion
}
