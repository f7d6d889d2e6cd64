/*
 * Holds text styling for one element. The font and color come from the source object (a
 * LayoutElement's metrics, a CellStyle11, or otherwise the PagePreview context) until they are
 * set, and index, text, layout, series and binding are plain stored values. The font is cloned and
 * cached on its first read, but the default color is read from the source on every call.
 * ElementBase is served by explicit properties that forward to these methods.
 */
using System;
using System.Drawing;

internal partial class CellTextStyle : ElementBase
{
	object source;
	bool active;
	PagePreview context;
	bool useDefaultColor = true;
	Font font;
	Color color;
	int index;
	string text;
	BorderKind2 layout;
	ChartSeries2 series;
	DrawingItem dataBinding;
	bool disposed;
	internal CellTextStyle(PagePreview context, object source, int index)
	{
		this.context = context;
		this.source = source;
		this.index = index;
		active = false;
		useDefaultColor = true;
	}

	internal PagePreview Context()
	{
		return context;
	}

	internal object Source()
	{
		return source;
	}

	public bool Active()
	{
		return active;
	}

	public void Active(bool value)
	{
		active = value;
	}

	public Font Font()
	{
		if (font == null)
		{
			if (source is LayoutElement)
			{
				font = RenderHelpers.CloneFont(((LayoutElement)source).Metrics().Font());
			}
			else if (source is CellStyle11)
			{
				font = RenderHelpers.CloneFont(((CellStyle11)source).Font());
			}
			else
			{
				font = RenderHelpers.CloneFont(context.FontValue());
			}
		}
		return font;
	}

	public void Font(Font value)
	{
		font = value;
	}

	public Color Color()
	{
		if (useDefaultColor)
		{
			if (source is LayoutElement)
			{
				return ((LayoutElement)source).Metrics().Color();
			}
			if (source is CellStyle11)
			{
				return ((CellStyle11)source).ForeColor();
			}
			return context.ColorValue();
		}
		return color;
	}

	public void Color(Color value)
	{
		// From here on the stored color is returned and the source is no longer consulted.
		useDefaultColor = false;
		color = value;
	}

	public int Index()
	{
		return index;
	}

	public void Index(int value)
	{
		index = value;
	}

	// ElementBase in property form over the accessor methods the callers use.
	Font ElementBase.Font { set { Font(value); } }

	/// <summary>
	/// Reading this gives the source's color until a color has been assigned.
	/// </summary>
	Color ElementBase.Color { get { return Color(); } set { Color(value); } }

	int ElementBase.Index { get { return Index(); } set { Index(value); } }

	internal string Text()
	{
		return text;
	}

	internal void Text(string value)
	{
		text = value;
	}

	internal BorderKind2 Layout()
	{
		return layout;
	}

	internal void Layout(BorderKind2 value)
	{
		layout = value;
	}

	internal ChartSeries2 Series()
	{
		return series;
	}

	internal void Series(ChartSeries2 value)
	{
		series = value;
	}

	internal DrawingItem DataBinding()
	{
		return dataBinding;
	}

	internal void DataBinding(DrawingItem value)
	{
		dataBinding = value;
	}

	~CellTextStyle()
	{
		Dispose(disposing: false);
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		// Whatever font is held, whether cloned or passed in through Font(value), is disposed.
		// This happens only on an explicit Dispose and only once; the finalizer path leaves the
		// font alone.
		if (font != null && disposing && !disposed)
		{
			font.Dispose();
		}
		disposed = true;
	}
}
