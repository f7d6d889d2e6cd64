using System;
using System.Collections;

/// <summary>
/// 堆栈 
/// </summary>
internal class BranchNode : ShapeBase
{
	/// <summary>
	/// 包含的条码，由大到小组合 
	/// </summary>
	protected ArrayList Branches = new ArrayList();

	/// <summary>
	/// 获取包含的类型 
	/// </summary>
	public ArrayList Nodes
	{
		get
		{
			return Branches;
		}
	}

	/// <summary>
	/// 重复次数
	/// </summary>
	public AnnotatedGrid Ratio = new AnnotatedGrid(1, 1);

	/// <summary>
	/// 构造树线段的最小单位 
	/// </summary>
	public int Revision = 1;

	/// <summary>
	/// X+W（水平方向像素条码宽度）
	/// </summary>
	public double Gap = 0;

	/// <summary>
	/// C+H（垂直方向像素条码宽度）
	/// </summary>
	public double Span = 0;

	/// <summary>
	/// 获得模块数
	/// </summary>
	/// <returns>模块数</returns>
	public int ComputeTotal()
	{
		int s = 0;
		foreach (LayoutNode b in Branches)
		{
			s += b.Level;
		}
		return s;
	}
}
