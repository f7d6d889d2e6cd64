/*
 * Holds one text element's settings for a chart view: visibility, index, text, font, color and a
 * few associated objects. Until they are set, font and color come from the source object: a
 * ShapeLayout's metrics, a CaptionLabel, or else the owner chart. The font is looked up once and
 * cached, while the inherited color is read again on each get. Dispose releases the cached font.
 */
using System;
using System.Drawing;

internal partial class TextCell : ElementBase
{
	/// <summary>
	/// Chooses where inherited font and color come from; any type other than ShapeLayout or
	/// CaptionLabel falls back to the owner.
	/// </summary>
	private object source;
	private bool visible;
	private ChartView owner;
	private System.Drawing.Font font;
	private System.Drawing.Color color;
	private int index;
	private string text;
	private BorderKind2 formatter;
	private ChartSeriesGroup seriesGroup;
	private PageView style;
	private bool disposed;
	/// <summary>
	/// Stays true until set_Color is called; from then on get_Color returns the stored color and no
	/// longer reads the source.
	/// </summary>
	private bool colorInherited = true;
	internal TextCell(ChartView owner, object source, int index)
	{
		this.owner = owner;
		this.source = source;
		this.index = index;
		visible = false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ChartView get_Owner()
	{
		return owner;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool get_Visible()
	{
		return visible;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void set_Visible(bool value)
	{
		visible = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Font get_Font()
	{
		// The first call caches the resolved font, so later changes to the source or owner font
		// are not seen until set_Font replaces it.
		if (font == null)
		{
			if (source is ShapeLayout)
			{
				font = ((ShapeLayout)source).Metrics().CellFont();
			}
			else if (source is CaptionLabel)
			{
				font = ((CaptionLabel)source).GetFont();
			}
			else
			{
				font = DrawingUtils.CloneFont(owner.GetChartFont());
			}
		}
		return font;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void set_Font(System.Drawing.Font value)
	{
		font = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Color get_Color()
	{
		if (!colorInherited)
		{
			return color;
		}
		if (source is ShapeLayout)
		{
			return ((ShapeLayout)source).Metrics().FontColor();
		}
		else
		{
			if (source is CaptionLabel)
			{
				return ((CaptionLabel)source).ForeColor();
			}
		}
		// Also reached when source is null, since both type checks fail.
		return owner.GetChartColor();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void set_Color(System.Drawing.Color value)
	{
		colorInherited = false;
		color = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int get_Index()
	{
		return index;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void set_Index(int value)
	{
		index = value;
	}
	// ElementBase in property form over the accessor methods the callers use.
	System.Drawing.Font ElementBase.Font { set { set_Font(value); } }
	System.Drawing.Color ElementBase.Color { get { return get_Color(); } set { set_Color(value); } }
	int ElementBase.Index { get { return get_Index(); } set { set_Index(value); } }
	[System.Runtime.CompilerServices.SpecialName]
	internal string get_Text()
	{
		return text;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Text(string value)
	{
		text = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal BorderKind2 get_Formatter()
	{
		return formatter;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Formatter(BorderKind2 value)
	{
		formatter = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ChartSeriesGroup get_SeriesGroup()
	{
		return seriesGroup;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void set_SeriesGroup(ChartSeriesGroup value)
	{
		seriesGroup = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal PageView get_Style()
	{
		return style;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Style(PageView value)
	{
		style = value;
	}
	/// <summary>
	/// Passes false so the font is not touched during finalization.
	/// </summary>
	~TextCell()
	{
		Dispose(false);
	}
	public void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}
	/// <summary>
	/// The disposed flag makes repeated calls do nothing; the font is disposed only when disposing
	/// is true.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing && font != null)
		{
			font.Dispose();
		}
		disposed = true;
	}
}
