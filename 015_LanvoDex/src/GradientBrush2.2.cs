using System.Drawing;

internal class GradientBrush2: Brush2
{
	private PointF start;
	private PointF end;
	private Color startColor;
	private Color endColor;
	private float lineWidth;
	/// <summary>
	/// Creates a gradient brush with the given points and colors
	/// </summary>
	/// <param name="start">Start point of the line</param>
	/// <param name="end">End point of the line</param>
	/// <param name="startcolor">Start color of the line</param>
	/// <param name="endcolor">End color of the line</param>
	public GradientBrush2(PointF start,PointF end,Color startcolor,Color endcolor,float lineWidth)
	{
		this.start=start;
		this.end=end;
		startColor=startcolor;
		endColor=endcolor;
		this.lineWidth=1.0f;
	}
	public Color EndColor
	{
		get
		{
			return endColor;
		}
	}
	public Color StartColor
	{
		get
		{
			return startColor;
		}
	}
	public PointF EndPoint
	{
		get
		{
			return end;
		}
	}
	public PointF StartPoint
	{
		get
		{
			return start;
		}
	}
}
