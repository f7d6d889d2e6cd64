using System.Collections;

/// <summary>
/// 多重条码
/// </summary>
internal class MarginNode : ShapeBase
{
	#region 变量
	/// <summary>
	/// 单条码集合
	/// </summary>
	public ArrayList Items = new ArrayList();
	
	/// <summary>
	/// 重复个数
	/// </summary>
	public int Depth = 1;
	
	/// <summary>
	/// X + W
	/// </summary>
	public double LeftMargin = 0;

	/// <summary>
	/// C + H
	/// </summary>
	public double RightMargin = 0;
	
	/// <summary>
	/// X
	/// </summary>
	public double TopMargin = 0;

	/// <summary>
	/// C
	/// </summary>
	public double BottomMargin = 0;
	#endregion
}
