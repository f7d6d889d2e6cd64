/*
 * Holds the settings of one chart axis (line formats, scale bounds, tick and label options, a
 * title, a display-unit label and a logarithm base) behind paired getter and setter methods over
 * private fields. Several setters also change a paired flag: setting the minimum switches the
 * state to Value, and setting the interval, offset, threshold or step turns off the matching auto
 * flag. The Effective methods read the stored bounds and, when auto-scaling is on, pass them
 * through ToLog so that Clamp and other callers work in log space. The axis owns its text format,
 * title and display-unit objects, and ReleaseResources disposes them.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LogarithmicAxis : CellWriter2
{
	private PagePreview owner;
	private ElementKind mode;
	private bool enabled;
	private LineFormat axisLine;
	private ValueRange kind;
	/// <summary>
	/// Starts true; Kind(ValueRange) sets it false through IsVisible(false), and ShowGridLines()
	/// reports it.
	/// </summary>
	private bool autoKind = true;
	private Orientation2 orientation;
	private double minimum;
	private AlignMode state;
	private bool autoScaled;
	private bool reversed;
	private bool showGridlines;
	private LineFormat gridLine;
	private LineFormat minorGridLine;
	private PaneKind tickAlignment;
	private double interval;
	private ValueRange scale;
	private double offset;
	private PaneKind tickPosition;
	private double step;
	private ValueRange format;
	private double threshold;
	private Alignment6 anchor;
	private ItemTextFormat textFormat;
	private int labelFrequency;
	private bool intervalAuto;
	private int maxLabelCount;
	private RotatedTextBox title;
	private bool autoThreshold;
	private bool autoOffset;
	private bool autoInterval;
	private bool autoStep;
	private CellRenderer displayUnit;
	internal ArrayList points = new ArrayList();
	internal double dataMinimum;
	internal double dataMaximum;
	internal double viewMinimum;
	internal double viewMaximum;
	private int columnCount;
	private int rowCount;
	internal float leftMargin;
	internal float topMargin;
	internal float rightMargin;
	internal float bottomMargin;
	internal float labelSpacing;
	internal float tickLength;
	internal ArrayList values;
	internal int index;
	internal bool isVisibleLine = true;
	internal bool isHighlighted;
	internal bool isSelectable;
	internal bool isLocked;
	private AnchorKind2 pane;
	private ResultKind2 direction = ResultKind2.Auto;
	private bool isSelected;
	/// <summary>
	/// Base used by ToLog and FromLog and returned by Zoom; it starts at 10.
	/// </summary>
	private double logBase = 10d;
	private string caption = "";
	private PointF position = PointF.Empty;
	private PointF origin = PointF.Empty;
	private bool disposed;

	internal AnchorKind2 Pane()
	{
		return this.pane;
	}

	internal void Pane(AnchorKind2 value)
	{
		this.pane = value;
	}

	internal ResultKind2 Direction()
	{
		return this.direction;
	}

	internal void Direction(ResultKind2 value)
	{
		this.direction = value;
	}

	/// <summary>
	/// True only for the two category modes.
	/// </summary>
	internal bool CanStart()
	{
		return Mode2() == ElementKind.PrimaryCategory || Mode2() == ElementKind.SecondaryCategory;
	}

	/// <summary>
	/// True only for the two value modes.
	/// </summary>
	internal bool CanStop()
	{
		return Mode2() == ElementKind.PrimaryValue || Mode2() == ElementKind.SecondaryValue;
	}

	internal bool IsSelected()
	{
		return this.isSelected;
	}

	internal void IsSelected(bool value)
	{
		this.isSelected = value;
	}

	/// <summary>
	/// The minor gridline format always starts with Kind None, and the major one does too for
	/// category, secondary value and series modes. Among these named modes, only PrimaryValue keeps
	/// a visible major gridline by default.
	/// </summary>
	internal LogarithmicAxis(PagePreview owner, ElementKind mode)
	{
		this.owner = owner;
		this.mode = mode;
		this.enabled = true;
		this.axisLine = new LineFormat(owner, BrushStyle.AxisLine);
		this.kind = ValueRange.Auto;
		this.orientation = Orientation2.Horizontal;
		this.state = AlignMode.Auto;
		this.gridLine = new LineFormat(owner, BrushStyle.MajorGridlines);
		this.minorGridLine = new LineFormat(owner, BrushStyle.MinorGridlines);
		this.minorGridLine.Kind(TextAlign.None);
		if (mode == ElementKind.Series)
		{
			IsEnabled(true);
		}
		if (mode == ElementKind.PrimaryCategory || mode == ElementKind.SecondaryCategory
			|| mode == ElementKind.SecondaryValue || mode == ElementKind.Series)
		{
			this.gridLine.Kind(TextAlign.None);
		}
		this.title = new RotatedTextBox(owner, this, AreaKind.AxisTitle, BrushStyle.AxisTitle);
		this.autoScaled = false;
		this.reversed = false;
		this.showGridlines = true;
		this.tickAlignment = PaneKind.Outside;
		this.interval = 0d;
		this.scale = ValueRange.Auto;
		this.offset = 0d;
		this.tickPosition = PaneKind.None;
		this.step = 0d;
		this.format = ValueRange.Auto;
		this.threshold = 0d;
		this.anchor = Alignment6.NextToAxis;
		this.textFormat = new ItemTextFormat(this);
		this.labelFrequency = 1;
		this.intervalAuto = true;
		// Label frequency and max label count both start at 1; their setters ignore values below
		// 1.
		this.maxLabelCount = 1;
		this.autoThreshold = true;
		this.autoOffset = true;
		this.autoInterval = true;
		this.autoStep = true;
		this.values = new ArrayList();
		// Initial grid of 4 columns and 3 rows, changed only through ColumnCount and RowCount.
		this.columnCount = 4;
		this.rowCount = 3;
		this.displayUnit = new CellRenderer(owner, this, AreaKind.DisplayUnitLabel);
	}

	internal PagePreview Owner2()
	{
		return this.owner;
	}

	internal ElementKind Mode2()
	{
		return this.mode;
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	public void IsEnabled(bool value)
	{
		this.enabled = value;
	}

	internal LineFormat MajorAxis()
	{
		return this.axisLine;
	}

	public BorderWriter MajorAxisView()
	{
		return this.axisLine;
	}

	public ValueRange Kind()
	{
		return this.kind;
	}

	/// <summary>
	/// Assigning a kind also clears autoKind, so ShowGridLines() returns false until
	/// IsVisible(true) is called.
	/// </summary>
	public void Kind(ValueRange value)
	{
		this.kind = value;
		IsVisible(false);
	}

	public Orientation2 Orientation()
	{
		return this.orientation;
	}

	public void Orientation(Orientation2 value)
	{
		this.orientation = value;
	}

	public double Minimum()
	{
		return this.minimum;
	}

	public void Minimum(double value)
	{
		this.minimum = value;
		// An explicit minimum moves the state to AlignMode.Value.
		this.state = AlignMode.Value;
	}

	public AlignMode State()
	{
		return this.state;
	}

	/// <summary>
	/// Choosing Maximum also sets isHighlighted; other values leave that flag as it was.
	/// </summary>
	public void State(AlignMode value)
	{
		this.state = value;
		if (value == AlignMode.Maximum)
		{
			this.isHighlighted = true;
		}
	}

	public bool IsAutoScaled()
	{
		return this.autoScaled;
	}

	public void IsAutoScaled(bool value)
	{
		this.autoScaled = value;
	}

	public double Zoom()
	{
		return this.logBase;
	}

	public void LogBase(double value)
	{
		if (this.logBase < 2d || this.logBase > 1000d)
		{
			throw new ArgumentException();
		}
		// When the value has more than one significant digit, it is rounded to two decimals and
		// then the last character of its string form is dropped. For example, 2.718 rounds to
		// 2.72, giving "2.72", which becomes "2.7" and is stored as 2.7. The string round trip
		// uses the current culture in both directions.
		if (RenderHelpers.CountSignificantDigits(value) > 1)
		{
			double rounded = Math.Round(value, 2);
			this.logBase = Convert.ToDouble(rounded.ToString().Substring(0, rounded.ToString().Length - 1));
		}
		else
		{
			this.logBase = value;
		}
	}

	/// <summary>
	/// Logarithm in the axis base; with base 10, 100 gives 2. Zero gives negative infinity and
	/// negative input gives NaN.
	/// </summary>
	internal double ToLog(double value)
	{
		return Math.Log(value, Zoom());
	}

	/// <summary>
	/// Inverse of ToLog; with base 10, 2 gives 100.
	/// </summary>
	internal double FromLog(double value)
	{
		return Math.Pow(Zoom(), value);
	}

	public bool FitToPage()
	{
		return this.reversed;
	}

	public void IsReversed(bool value)
	{
		this.reversed = value;
	}

	public bool ShowGridlines()
	{
		return this.showGridlines;
	}

	public void ShowGridlines(bool value)
	{
		this.showGridlines = value;
	}

	public bool ShowGridLines()
	{
		return this.autoKind;
	}

	public void IsVisible(bool value)
	{
		this.autoKind = value;
	}

	internal LineFormat MinorAxis()
	{
		return this.gridLine;
	}

	public BorderWriter Header()
	{
		return this.gridLine;
	}

	internal LineFormat LabelAxis()
	{
		return this.minorGridLine;
	}

	public BorderWriter LabelAxisView()
	{
		return this.minorGridLine;
	}

	public PaneKind TickAlignment()
	{
		return this.tickAlignment;
	}

	public void TickAlignment(PaneKind value)
	{
		this.tickAlignment = value;
	}

	public double TopMargin()
	{
		return this.interval;
	}

	/// <summary>
	/// Non-positive values are ignored, which leaves both the interval and autoInterval unchanged.
	/// </summary>
	public void Interval(double value)
	{
		if (value > 0d)
		{
			this.interval = value;
			this.autoInterval = false;
		}
	}

	public ValueRange PaperSize()
	{
		return this.scale;
	}

	public void Scale(ValueRange value)
	{
		this.scale = value;
	}

	public double LeftMargin()
	{
		return this.offset;
	}

	public void Offset(double value)
	{
		this.offset = value;
		this.autoOffset = false;
	}

	public PaneKind PrintRange()
	{
		return this.tickPosition;
	}

	public void TickPosition(PaneKind value)
	{
		this.tickPosition = value;
	}

	/// <summary>
	/// While autoStep is set and no step is stored, this reports 1. If autoStep is cleared directly
	/// through ShowGridlinesEnabled(false) while step is 0, it reports 0.
	/// </summary>
	public double RightMargin()
	{
		if (this.autoStep && this.step == 0d)
		{
			return 1d;
		}
		return this.step;
	}

	/// <summary>
	/// A nonzero step clears autoStep, and Step(0) sets it again, so RightMargin falls back to 1.
	/// </summary>
	public void Step(double value)
	{
		this.step = value;
		if (value != 0d)
		{
			ShowGridlinesEnabled(false);
		}
		else
		{
			ShowGridlinesEnabled(true);
		}
	}

	public ValueRange PaperSource()
	{
		return this.format;
	}

	public void Format(ValueRange value)
	{
		this.format = value;
	}

	public double BottomMargin()
	{
		return this.threshold;
	}

	/// <summary>
	/// Storing a threshold clears autoThreshold through CenterVertically(false).
	/// </summary>
	public void BottomMargin(double value)
	{
		this.threshold = value;
		CenterVertically(false);
	}

	public Alignment6 Scaling()
	{
		return this.anchor;
	}

	public void Anchor(Alignment6 value)
	{
		this.anchor = value;
	}

	internal ItemTextFormat Painter()
	{
		return this.textFormat;
	}

	public IDisplayItem Printer()
	{
		return this.textFormat;
	}

	public int Copies()
	{
		return this.labelFrequency;
	}

	/// <summary>
	/// Values of 0 or less are ignored, so the frequency stays at least 1.
	/// </summary>
	public void Copies(int value)
	{
		if (value > 0)
		{
			this.labelFrequency = value;
		}
	}

	public bool CenterHorizontally()
	{
		return this.intervalAuto;
	}

	public void IsIntervalAuto(bool value)
	{
		this.intervalAuto = value;
	}

	public int FirstPageNumber()
	{
		return this.maxLabelCount;
	}

	/// <summary>
	/// Same rule as Copies: values of 0 or less leave the count unchanged.
	/// </summary>
	public void MaxLabelCount(int value)
	{
		if (value > 0)
		{
			this.maxLabelCount = value;
		}
	}

	internal RotatedTextBox Legend()
	{
		return this.title;
	}

	public IDocumentSession LegendInterface()
	{
		return this.title;
	}

	public bool PrintComments()
	{
		return this.autoThreshold;
	}

	public void CenterVertically(bool value)
	{
		this.autoThreshold = value;
	}

	public bool CenterVertically()
	{
		return this.autoOffset;
	}

	public void ZoomEnabled(bool value)
	{
		this.autoOffset = value;
	}

	public bool PrintGridlines()
	{
		return this.autoInterval;
	}

	public void FitToPageEnabled(bool value)
	{
		this.autoInterval = value;
	}

	public bool DraftQuality()
	{
		return this.autoStep;
	}

	public void ShowGridlinesEnabled(bool value)
	{
		this.autoStep = value;
	}

	internal CellRenderer Cursor()
	{
		return this.displayUnit;
	}

	public IDocumentReader PageBreaks()
	{
		return this.displayUnit;
	}

	public string HeaderText()
	{
		return this.caption;
	}

	public void Caption(string value)
	{
		this.caption = value;
	}

	/// <summary>
	/// Offset in the space Clamp compares against: with auto-scaling on and base 10, an offset of
	/// 1000 becomes 3.
	/// </summary>
	internal double EffectiveOffset()
	{
		if (IsAutoScaled())
		{
			return ToLog(LeftMargin());
		}
		return LeftMargin();
	}

	/// <summary>
	/// Threshold converted the same way; a threshold of 1 becomes 0 in any base.
	/// </summary>
	internal double EffectiveThreshold()
	{
		if (IsAutoScaled())
		{
			return ToLog(BottomMargin());
		}
		return BottomMargin();
	}

	internal double EffectiveMinimum()
	{
		if (IsAutoScaled())
		{
			return ToLog(Minimum());
		}
		return Minimum();
	}

	internal double EffectiveInterval()
	{
		if (IsAutoScaled())
		{
			return ToLog(TopMargin());
		}
		return TopMargin();
	}

	/// <summary>
	/// With the default step of 1, the log-space step is ToLog(1) = 0.
	/// </summary>
	internal double EffectiveStep()
	{
		if (IsAutoScaled())
		{
			return ToLog(RightMargin());
		}
		return RightMargin();
	}

	/// <summary>
	/// Caps the value at EffectiveOffset first, then raises it to EffectiveThreshold, so the
	/// threshold wins if the bounds cross. With auto-scaling on, base 10, offset 100 and threshold
	/// 1, the bounds are 2 and 0: 5 gives 2 and -1 gives 0.
	/// </summary>
	internal double Clamp(double value)
	{
		if (value > EffectiveOffset())
		{
			value = EffectiveOffset();
		}
		if (value < EffectiveThreshold())
		{
			value = EffectiveThreshold();
		}
		return value;
	}

	internal int ColumnCount()
	{
		return this.columnCount;
	}

	internal void ColumnCount(int value)
	{
		this.columnCount = value;
	}

	internal int RowCount()
	{
		return this.rowCount;
	}

	internal void RowCount(int value)
	{
		this.rowCount = value;
	}

	/// <summary>
	/// Maps each category or value mode to one of the owner's four axis accessors. Series and any
	/// other mode return null.
	/// </summary>
	internal LogarithmicAxis CreateRenderer()
	{
		LogarithmicAxis result = null;
		if (Mode2() == ElementKind.PrimaryCategory)
		{
			result = Owner2().RulerTopHost();
		}
		else if (Mode2() == ElementKind.SecondaryCategory)
		{
			result = Owner2().RulerLeftHost();
		}
		else if (Mode2() == ElementKind.PrimaryValue)
		{
			result = Owner2().HorizontalBar();
		}
		else if (Mode2() == ElementKind.SecondaryValue)
		{
			result = Owner2().VerticalBar();
		}
		return result;
	}

	internal PointF Position()
	{
		return this.position;
	}

	internal void Position(PointF value)
	{
		this.position = value;
	}

	internal PointF Origin()
	{
		return this.origin;
	}

	internal void Origin(PointF value)
	{
		this.origin = value;
	}

	/// <summary>
	/// Finalizer path: passes false, so owned objects are not touched and only the disposed flag is
	/// set.
	/// </summary>
	~LogarithmicAxis()
	{
		ReleaseResources(false);
	}

	public void Dispose()
	{
		ReleaseResources(true);
		// Prevents the finalizer from running after an explicit Dispose.
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Repeat calls return at once because of the disposed flag. Owned text format, title and
	/// display-unit objects are disposed only when called from Dispose, where disposing is true.
	/// </summary>
	protected virtual void ReleaseResources(bool disposing)
	{
		if (this.disposed)
		{
			return;
		}
		if (disposing)
		{
			if (this.textFormat != null)
			{
				this.textFormat.Dispose();
			}
			if (this.title != null)
			{
				this.title.Dispose();
			}
			if (this.displayUnit != null)
			{
				this.displayUnit.Dispose();
			}
		}
		this.disposed = true;
	}
}
