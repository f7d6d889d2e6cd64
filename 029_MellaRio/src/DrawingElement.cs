internal class DrawingElement : DrawingBase
{
	private PointList parent;

#if MELLARIO_SHEETPREVIEW_ENGINE
	// Out of the build with the SheetPreview chart-preview engine (MellaRio.csproj group "SheetPreview chart-preview engine"):
	// the SheetPreview host, the three constructors over it and GetHost. No file constructs a DrawingElement and nothing built
	// calls GetHost; SheetPreview is declared only in the engine (SheetPreview.cs). The rest of the class stays.
	private SheetPreview host;
#endif

	private CanvasRenderer canvas;

	private PathBuilder styleSet;

	private TrackerSet trackers;

	private ILabelStyle layout;

	private double numericValue;

	private object displayValue;

	private double width;

	private object tag;

	private double extent;

	private string name;

	private string caption;

	private string format;

	private bool selected;

	private bool visible;

	private bool readOnly;

	private bool locked;

	private bool grouped;

	private bool hidden;

	private bool shadowed;

	private bool filled;

	internal float rotation;

	private float spacing;

	private bool wrapped;

	private bool disposed;

	public bool IsShadowed()
	{
		return shadowed;
	}

	public void SetShadowed(bool value)
	{
		shadowed = value;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	public bool IsFilled()
	{
		return filled;
	}

	public void SetFilled(bool value)
	{
		filled = value;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	public bool IsGrouped()
	{
		return grouped;
	}

	public void SetGrouped(bool value)
	{
		grouped = value;
	}

	private ColorValue foreColor = ColorValue.Auto;

	private ColorValue backColor = ColorValue.Auto;

	private bool useParentSpacing = true;

	private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;

#if MELLARIO_SHEETPREVIEW_ENGINE // see the field host above
	internal DrawingElement(SheetPreview host)
	{
		this.host = host;
		canvas = new CanvasRenderer(host, this, LayoutOptions.Border);
		styleSet = new PathBuilder(host, ColorKind2.Automatic);
		trackers = new TrackerSet(host, this);
		layout = new ILabelStyle(host, this, LayoutOptions.Label);
	}
#endif

	internal void Refresh()
	{
		if (parent == null)
		{
			return;
		}
		if (parent.afzb() == null)
		{
			return;
		}
		switch (parent.afzb().__n8527a891e224136950ff32ca())
		{
		case TokenKind.Line:
		case TokenKind.LineStacked:
		case TokenKind.LineStacked100:
		case TokenKind.ScatterMarkers:
		case TokenKind.Radar:
		case TokenKind.RadarFilled:
			GetTrackers().aitt(CommandKind.Reset);
			GetStyleSet().aarf().__n5feceb66ffc86f38d952786c(3.0);
			break;
		case TokenKind.ScatterLine:
			styleSet.aarg(BorderStyle7.None);
			break;
		}
		switch (parent.afzb().__n8527a891e224136950ff32ca())
		{
		case TokenKind.Line:
		case TokenKind.LineStacked:
		case TokenKind.LineStacked100:
		case TokenKind.LineMarkers:
		case TokenKind.LineMarkersStacked:
		case TokenKind.LineMarkersStacked100:
		case TokenKind.ScatterMarkers:
		case TokenKind.ScatterSmoothedMarkers:
		case TokenKind.ScatterLineMarkers:
		case TokenKind.Radar:
		case TokenKind.RadarMarkers:
		case TokenKind.RadarFilled:
			GetStyleSet().aarf().__n5feceb66ffc86f38d952786c(3.0);
			break;
		}
	}

#if MELLARIO_SHEETPREVIEW_ENGINE // see the field host above
	internal DrawingElement(SheetPreview host, double width)
		: this(host)
	{
		this.width = width;
	}

	internal DrawingElement(SheetPreview host, double width, double numericValue)
		: this(host)
	{
		this.width = width;
		this.numericValue = numericValue;
	}
#endif

	internal PointList GetParent()
	{
		return parent;
	}

	internal void SetParent(PointList value)
	{
		parent = value;
	}

#if MELLARIO_SHEETPREVIEW_ENGINE // see the field host above
	internal SheetPreview GetHost()
	{
		return host;
	}
#endif

	internal CanvasRenderer GetCanvas()
	{
		return canvas;
	}

	public IPrimaryStreamAccess GetStreamAccess()
	{
		return canvas;
	}

	internal PathBuilder GetStyleSet()
	{
		return styleSet;
	}

	public IShapeFill GetFill()
	{
		return styleSet;
	}

	internal TrackerSet GetTrackers()
	{
		return trackers;
	}

	public TrackerBase GetTracker()
	{
		return trackers;
	}

	internal ILabelStyle GetLayout()
	{
		return layout;
	}

	public LayoutBase GetLayoutBase()
	{
		return layout;
	}

	public double GetNumericValue()
	{
		return numericValue;
	}

	public void SetNumericValue(double value)
	{
		numericValue = value;
	}

	public ColorValue GetForeColor()
	{
		return foreColor;
	}

	public void SetForeColor(ColorValue value)
	{
		foreColor = value;
	}

	public object GetDisplayValue()
	{
		if (displayValue == null)
		{
			return GetNumericValue();
		}
		return displayValue;
	}

	public void SetDisplayValue(object value)
	{
		displayValue = value;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public bool IsSelected()
	{
		return selected;
	}

	public void SetSelected(bool value)
	{
		selected = value;
	}

	public double GetWidth()
	{
		return width;
	}

	public void SetWidth(double value)
	{
		width = value;
	}

	public ColorValue GetBackColor()
	{
		return backColor;
	}

	public void SetBackColor(ColorValue value)
	{
		backColor = value;
	}

	public object GetTag()
	{
		return tag;
	}

	public void SetTag(object value)
	{
		tag = value;
	}

	public string GetCaption()
	{
		return caption;
	}

	public void SetCaption(string value)
	{
		caption = value;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	public double GetExtent()
	{
		return extent;
	}

	public void SetExtent(double value)
	{
		extent = value;
	}

	public string GetFormat()
	{
		return format;
	}

	public void SetFormat(string value)
	{
		format = value;
	}

	public bool IsReadOnly()
	{
		return readOnly;
	}

	public void SetReadOnly(bool value)
	{
		readOnly = value;
	}

	internal bool HasNegativeWidth()
	{
		if (GetWidth() < 0.0)
		{
			return true;
		}
		return false;
	}

	public float GetSpacing()
	{
		if (useParentSpacing)
		{
			return parent.afzb().__naea92132c4cbeb263e6ac2bf();
		}
		return spacing;
	}

	public void SetSpacing(float value)
	{
		spacing = value;
		useParentSpacing = false;
	}

	public bool IsWrapped()
	{
		return wrapped;
	}

	public void SetWrapped(bool value)
	{
		wrapped = value;
	}

	internal int IndexInParent()
	{
		return GetParent().afzc().IndexOf(this);
	}

	internal System.Drawing.RectangleF GetBounds()
	{
		return bounds;
	}

	internal void SetBounds(System.Drawing.RectangleF value)
	{
		bounds = value;
	}

	~DrawingElement()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			if (layout != null)
			{
				layout.Dispose();
			}
			if (canvas != null)
			{
				canvas.Dispose();
			}
		}
		disposed = true;
	}
}
