using System;

using Math = System.Math;

/// <summary>
/// 直线
/// </summary>
internal class LineSegment
{
	/// <summary>
	/// 构造方法，确定直线经过的两点
	/// </summary>
	/// <param name="point1">直线经过点一</param>
	/// <param name="point2">直线经过点二</param>
	public LineSegment(System.Drawing.Point point1,System.Drawing.Point point2)
	{
		if(point1.Y>point2.Y)
		{
			Start=point2;
			End=point1;
		}
		else
		{
			Start=point1;
			End=point2;
		}

		ComputeLine();
	}

	/// <summary>
	/// 计算直线方程的一元一次幂的参数
	/// </summary>
	protected void ComputeLine()
	{
		//
		//y=ax+b,a=(y2-y1)/(x2-x1),b=(y1x2-y2x1)/(x2-x1)
		//
		Line=new LineVector(Start,End);
		Distance=GeometryUtils.Distance(Start,End);
	}

	/// <summary>
	/// 直线的角度
	/// </summary>
	public double Length
	{
		get
		{
			return Line.Angle;
		}
	}

	/// <summary>
	/// 直线方程的一元一次幂
	/// </summary>
	protected LineVector Line=null;
	
	/// <summary>
	/// 直线经过的点，p.Y小的点
	/// </summary>
	public System.Drawing.Point Start;
	
	/// <summary>
	/// 直线经过的点，p.Y大的点
	/// </summary>
	public System.Drawing.Point End;
	
	/// <summary>
	/// 直线的长度
	/// </summary>
	public double Distance;
}
