/// <summary>
/// Holds a titled rectangular region.
/// </summary>
internal class PdfRegionHolder
{
	private System.Drawing.RectangleF bounds;
	private string title;

	public PdfRegionHolder(System.Drawing.RectangleF bounds, string title)
	{
		this.bounds = bounds;
		this.title = title;
		ConvertToPoints();
	}

	public System.Drawing.RectangleF Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	public string Title
	{
		get
		{
			return title;
		}
	}

	/// <summary>
	/// Converts the bounds from pixels to points.
	/// </summary>
	internal void ConvertToPoints()
	{
	    LanvoDex.Graphics.PdfUnitConvertor pdfUnit = new LanvoDex.Graphics.PdfUnitConvertor();
	    bounds = pdfUnit.ConvertFromPixels(bounds, LanvoDex.Graphics.PdfGraphicsUnit.Point);
	}
}
