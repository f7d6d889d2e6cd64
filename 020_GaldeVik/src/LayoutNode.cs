using System;
using System.Drawing;
using System.Collections;

/// <summary>
/// 点
/// </summary>
internal class LayoutNode:ShapeBase,IComparable
{
	/// <summary>
	/// 条码搜索类
	/// </summary>
	public ShapeList Owner = null;
	
	/// <summary>
	/// 包含的点
	/// </summary>
	public ArrayList Entries = new ArrayList();
	
	/// <summary>
	/// 透视变换后宽+高
	/// </summary>
	public System.Drawing.Rectangle Bounds = new Rectangle();
	
	/// <summary>
	/// 透视变换后高=宽
	/// </summary>
	public int Rank = 0;
	
	/// <summary>
	/// 行的精度
	/// </summary>
	public int Level = 1;
	
	/// <summary>
	/// 透视变换后宽=高
	/// </summary>
	public bool IsVisited = false;
	
	/// <summary>
	/// (0,0)
	/// </summary>
	public Point Location = new Point(0,0);
	
	/// <summary>
	/// 旋转角度
	/// </summary>
	public double Score = 0;
	
	/// <summary>
	/// 条码像素宽度
	/// </summary>
	public double Priority = 0;

	/// <summary>
	/// 条码宽度单位
	/// </summary>
	public int Index = 0;
	
	/// <summary>
	/// 边界点
	/// </summary>
	public ExtremePointsFinder Extremes = null;
	
	/// <summary>
	/// 透视变换比率
	/// </summary>
	public double Key = 0;

	/// <summary>
	/// 排序 
	/// </summary>
	/// <param name="r"></param>
	/// <returns></returns>
	public int CompareTo(object r)
	{
		if (Key < ((LayoutNode)r).Key)
			return -1;
		else if (Key > ((LayoutNode)r).Key)
			return 1;
		else
			return 0;
	}
}
