internal class DashPattern : PdfBaseObject, IPdfObject
{
	private readonly PageSize2 color;

	private readonly double[] dashArray;

	public DashPattern(PageSize2 color, double[] dashArray)
	{
		this.color = color;
		this.dashArray = dashArray;
	}

	public PageSize2 Color
	{
		get
		{
			return color;
		}
	}

	public double[] DashArray
	{
		get
		{
			return dashArray;
		}
	}
}
