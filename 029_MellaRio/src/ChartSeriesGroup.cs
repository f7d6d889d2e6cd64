/*
 * Holds the settings of one chart series: its type, styles, labels, data points and numeric layout
 * options, each behind paired get and set methods and extra alias names that other code uses. The
 * constructor stores the type, creates the owned styles and collections against the shared
 * ChartView, and only then applies type-specific defaults through InitializeDefaults, which reads
 * the stored type back. The classification helpers test the declared type from NextToken() against
 * fixed sets, and a separately stored resolved type serves callers that narrow it. Position, hash
 * and default display name come from the owning ElementList, and Dispose releases the owned
 * objects once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class ChartSeriesGroup : CellItem
{
	/// <summary>
	/// View handed to each owned object in the constructor; SetView and SetChartView replace only
	/// this field, so children created earlier keep the view they were given.
	/// </summary>
	private ChartView m_view;

	/// <summary>
	/// Created with AreaKind.Area12 and also returned through CellItem.Stream().
	/// </summary>
	private PageOverlay m_overlay;

	/// <summary>
	/// Stays null until GetFillSeries first asks for it.
	/// </summary>
	private ChartSeries3 m_fillSeries;

	/// <summary>
	/// Stays null until GetSecondarySeries first asks for it.
	/// </summary>
	private ChartSeries3 m_secondarySeries;

	private ElementStyle m_markerFormat;

	private TileStyle m_errorBars;

	/// <summary>
	/// Exposed under the shape-properties names and the marker names alike; InitializeDefaults sets
	/// ImageFormat2.Format1 on it for several types.
	/// </summary>
	private RenderContext m_shapeProperties;

	/// <summary>
	/// Null means Name() and BuildDisplayName() build a numbered default instead.
	/// </summary>
	private string m_name;

	private bool m_isSmooth;

	private SampleCollection m_points;

	/// <summary>
	/// Set by InitializeDefaults for Pattern61 and Pattern62, and reported through
	/// CellItem.HasShadow().
	/// </summary>
	private bool m_usesAlternateLayout;

	private EntryCollection3 m_entries;

	/// <summary>
	/// Declared type, set by the constructor and read by NextToken() and every type test below.
	/// </summary>
	private PatternKind2 m_seriesType;

	private bool m_isHidden;

	private bool m_isExploded;

	private bool m_isPlotOrderFixed;

	private ElementStyle m_areaFormat;

	private ElementStyle m_lineStyle;

	private ElementStyle m_seriesLineStyle;

	private TextBoxLayout m_categoryLabels;

	private TextBoxLayout m_valueLabels;

	private bool m_isInverted;

	/// <summary>
	/// Starts at 150 in the constructor; the setter accepts only 0 to 500.
	/// </summary>
	private int m_gapWidth;

	private int m_overlap;

	private int m_rotation;

	private bool m_showLeaderLines;

	private ElementStyle m_surfaceFormat;

	private bool m_showDropLines;

	private ToggleKind m_layout;

	private int m_order;

	private bool m_isReversed;

	/// <summary>
	/// Resolved type, kept apart from m_seriesType and reached through GetBaseType, GetKind and
	/// GetResolvedKind.
	/// </summary>
	private PatternKind2 m_baseType;

	private DataSourceInfo m_dataSource;

	private ElementList m_owner;

	private ShapeElement m_shape;

	/// <summary>
	/// Set by InitializeDefaults when the type is Pattern46 or Pattern49.
	/// </summary>
	private bool m_isDirty;

	private List<string> m_categories;

	/// <summary>
	/// Zero-based; Name() adds one when it builds a default name.
	/// </summary>
	private int m_seriesNumber;

	private bool m_isLinked;

	private int m_zOrder;

	private bool m_isSelected;

	/// <summary>
	/// Only counts once m_offsetIsDefault has been cleared; see Offset().
	/// </summary>
	private float m_offset;

	private double m_bubbleSize;

	private bool m_disposed;

	internal ShapeElement GetShape()
	{
		return m_shape;
	}

	public IWorkbookObject ShapeRef()
	{
		return m_shape;
	}

	public bool IsDirty()
	{
		return m_isDirty;
	}

	public void IsDirty(bool value)
	{
		m_isDirty = value;
	}

	public List<string> Categories()
	{
		return m_categories;
	}

	public void Categories(List<string> value)
	{
		m_categories = value;
	}

	private bool m_isEnabled = true;

	/// <summary>
	/// Stays true until IsInvertedFlag(bool) is first called, so callers can tell an explicit
	/// choice from the initial false.
	/// </summary>
	private bool m_isInvertedDefault = true;

	/// <summary>
	/// Kept within 10 to 90 by HoleSize(int).
	/// </summary>
	private int m_holeSize = 50;

	/// <summary>
	/// Kept within 5 to 200 by SecondPlotSize(int).
	/// </summary>
	private int m_secondPlotSize = 75;

	/// <summary>
	/// Capped at 300 by DepthPercent(int).
	/// </summary>
	private int m_depthPercent = 100;

	internal Size cachedSize = new Size(0, 0);

	private bool m_offsetIsDefault = true;

	private ErrorCode7 m_markerShape = ErrorCode7.Code1;

	public ChartSeriesGroup(ChartView view, ElementList owner, PatternKind2 seriesType)
	{
		m_view = view;
		// The type is stored first because InitializeDefaults, run last, reads it back through
		// NextToken().
		NextToken(seriesType);
		m_owner = owner;
		m_overlay = new PageOverlay(view, this, AreaKind.Area12);
		m_markerFormat = new ElementStyle(view);
		m_errorBars = new TileStyle(view);
		m_shapeProperties = new RenderContext(view, this);
		m_surfaceFormat = new ElementStyle(view);
		m_entries = new EntryCollection3(view, this);
		m_points = new SampleCollection(view, this);
		m_gapWidth = 150;
		m_areaFormat = new ElementStyle(view);
		m_lineStyle = new ElementStyle(view);
		m_seriesLineStyle = new ElementStyle(view);
		m_categoryLabels = new TextBoxLayout(view, this, AreaKind.Area14);
		m_valueLabels = new TextBoxLayout(view, this, AreaKind.Area15);
		m_valueLabels.FontColor(Color.Black);
		m_isReversed = false;
		// Runs after every owned object exists, since the defaults call into m_markerFormat,
		// m_shapeProperties and m_points.
		InitializeDefaults();
	}

	private void InitializeDefaults()
	{
		PatternKind2 type = NextToken();
		// Compares underlying enum values: any type above Pattern39 takes this branch, and the
		// rest fall through to the switch below.
		if (type > PatternKind2.Pattern39)
		{
			if (type == PatternKind2.Pattern46 || type == PatternKind2.Pattern49)
			{
				// Pattern46 and Pattern49 get their own shape element owned by the point
				// collection, are marked dirty, and skip every other default.
				m_shape = new ShapeElement(m_view);
				m_shape.SetOwner(m_points);
				IsDirty(true);
				return;
			}
			switch (type)
			{
			case PatternKind2.Pattern57:
			case PatternKind2.Pattern64:
				GetShapeProperties().SetFormat(ImageFormat2.Format1);
				break;
			case PatternKind2.Pattern60:
				m_markerFormat.SetAlignment(TextAlign.Left);
				break;
			case PatternKind2.Pattern61:
				UsesAlternateLayout(true);
				break;
			case PatternKind2.Pattern62:
				GetShapeProperties().SetFormat(ImageFormat2.Format1);
				UsesAlternateLayout(true);
				break;
			}
			return;
		}
		switch (type)
		{
		case PatternKind2.Pattern7:
		case PatternKind2.Pattern8:
		case PatternKind2.Pattern10:
		case PatternKind2.Pattern11:
		case PatternKind2.Pattern15:
		case PatternKind2.Pattern16:
		case PatternKind2.Pattern19:
		case PatternKind2.Pattern20:
			// 100 is the upper bound Overlap(int) accepts, so it is stored; a Pattern8 series
			// therefore starts with overlap 100 instead of 0.
			Overlap(100);
			break;
		case PatternKind2.Pattern37:
		case PatternKind2.Pattern38:
		case PatternKind2.Pattern39:
			GetShapeProperties().SetFormat(ImageFormat2.Format1);
			break;
		}
	}

	/// <summary>
	/// Rejects null and objects of other types before comparing the instance and its owner.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (!(obj is ChartSeriesGroup))
		{
			return false;
		}
		ChartSeriesGroup other = (ChartSeriesGroup)obj;
		if (this != other)
		{
			return false;
		}
		return m_owner == other.m_owner;
	}

	public override int GetHashCode()
	{
		// Built from the position in the owner's list, so the hash changes when the series moves
		// within that list.
		return (GetIndex() + 1).GetHashCode() + m_owner.GetHashCode();
	}

	internal ChartView GetView()
	{
		return m_view;
	}

	internal void SetView(ChartView value)
	{
		m_view = value;
	}

	// The names the renderers give the view.
	internal ChartView GetChart() { return m_view; }

	internal ChartView lcm() { return m_view; }

	internal ChartView GetChartView() { return m_view; }

	internal void SetChartView(ChartView value) { m_view = value; }

	internal PageOverlay GetOverlay()
	{
		return m_overlay;
	}

	public IWorkbookStream OverlayRef()
	{
		return m_overlay;
	}

	/// <summary>
	/// Created on first call and reused on later calls.
	/// </summary>
	internal ChartSeries3 GetFillSeries()
	{
		if (m_fillSeries == null)
		{
			m_fillSeries = new ChartSeries3(m_view, this);
		}
		return m_fillSeries;
	}

	// CellItem's names for four of these values (the interface names them otherwise, in the same order).
	IWorkbookStream CellItem.Stream()
	{
		return this.OverlayRef();
	}

	SeriesBase CellItem.BorderFormatRef()
	{
		return this.SecondarySeriesRef();
	}

	bool CellItem.HasShadow()
	{
		return this.UsesAlternateLayout();
	}

	float CellItem.Transparency()
	{
		return this.Offset();
	}

	public SeriesBase FillFormatRef()
	{
		return GetFillSeries();
	}

	/// <summary>
	/// Created on first call; every call, including the first, disables it before returning, so a
	/// caller that enabled it sees it disabled again on the next call.
	/// </summary>
	internal ChartSeries3 GetSecondarySeries()
	{
		if (m_secondarySeries == null)
		{
			m_secondarySeries = new ChartSeries3(m_view, this);
		}
		m_secondarySeries.SetEnabled(false);
		return m_secondarySeries;
	}

	public SeriesBase SecondarySeriesRef()
	{
		return GetSecondarySeries();
	}

	internal ElementStyle GetMarkerFormat()
	{
		return m_markerFormat;
	}

	public BorderWriter MarkerFormatRef()
	{
		return m_markerFormat;
	}

	internal TileStyle GetErrorBars()
	{
		return m_errorBars;
	}

	public BrushHost ErrorBarsRef()
	{
		return m_errorBars;
	}

	internal RenderContext GetShapeProperties()
	{
		return m_shapeProperties;
	}

	public IStreamReader ShapePropertiesRef()
	{
		return m_shapeProperties;
	}

	// The marker (style, size, fill, border) under the names the legend and colouring code give it.
	internal RenderContext GetMarker() { return m_shapeProperties; }

	internal RenderContext MarkerFormat() { return m_shapeProperties; }

	/// <summary>
	/// With no name set, a looked-up text is followed by SeriesNumber() + 1, so series number 0
	/// yields a suffix of 1.
	/// </summary>
	public string Name()
	{
		if (m_name == null)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + (SeriesNumber() + 1);
		}
		return m_name;
	}

	public void Name(string value)
	{
		m_name = value;
	}

	/// <summary>
	/// Unlike Name(), the default suffix comes from the position in the owner's list: the third
	/// element (index 2) gets 3.
	/// </summary>
	public string BuildDisplayName()
	{
		if (m_name == null)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + (GetIndex() + 1);
		}
		return m_name;
	}

	public bool IsSmooth()
	{
		return m_isSmooth;
	}

	public void IsSmooth(bool value)
	{
		m_isSmooth = value;
	}

	internal SampleCollection GetPoints()
	{
		return m_points;
	}

	// The names the renderers give the points.
	internal SampleCollection GetSamples() { return m_points; }

	internal SampleCollection lcu() { return m_points; }

	internal SampleCollection Points() { return m_points; }

	internal SampleCollection GetValues() { return m_points; }

	internal SampleCollection GetDataPoints() { return m_points; }

	internal SampleCollection DataPoints() { return m_points; }

	public IFormulaCollection PointsRef()
	{
		return m_points;
	}

	public bool UsesAlternateLayout()
	{
		return m_usesAlternateLayout;
	}

	public void UsesAlternateLayout(bool value)
	{
		m_usesAlternateLayout = value;
	}

	internal EntryCollection3 GetEntries()
	{
		return m_entries;
	}

	public IItemCollection EntriesRef()
	{
		return m_entries;
	}

	public PatternKind2 NextToken()
	{
		return m_seriesType;
	}

	public void NextToken(PatternKind2 value)
	{
		m_seriesType = value;
	}

	public DataSourceInfo DataSource()
	{
		return m_dataSource;
	}

	public void DataSource(DataSourceInfo value)
	{
		m_dataSource = value;
	}

	public bool IsInvertedFlag()
	{
		return m_isInverted;
	}

	/// <summary>
	/// Any call, even one passing false, clears m_isInvertedDefault.
	/// </summary>
	public void IsInvertedFlag(bool value)
	{
		m_isInverted = value;
		m_isInvertedDefault = false;
	}

	internal bool IsInvertedDefault()
	{
		return m_isInvertedDefault;
	}

	public int GapWidth()
	{
		return m_gapWidth;
	}

	/// <summary>
	/// Values outside 0 to 500 are ignored and the previous width stays; passing 600 leaves the
	/// constructor's 150.
	/// </summary>
	public void GapWidth(int value)
	{
		if (value < 0 || value > 500)
		{
			return;
		}
		m_gapWidth = value;
	}

	public int Overlap()
	{
		return m_overlap;
	}

	/// <summary>
	/// Values outside -100 to 100 are ignored and the previous overlap is kept.
	/// </summary>
	public void Overlap(int value)
	{
		if (value < -100 || value > 100)
		{
			return;
		}
		m_overlap = value;
	}

	public bool IsHidden()
	{
		return m_isHidden;
	}

	public void IsHidden(bool value)
	{
		m_isHidden = value;
	}

	public bool IsExploded()
	{
		return m_isExploded;
	}

	public void IsExploded(bool value)
	{
		m_isExploded = value;
	}

	public bool IsPlotOrderFixed()
	{
		return m_isPlotOrderFixed;
	}

	public void IsPlotOrderFixed(bool value)
	{
		m_isPlotOrderFixed = value;
	}

	internal ElementStyle GetLineStyle()
	{
		return m_lineStyle;
	}

	public BorderWriter LineStyleRef()
	{
		return m_lineStyle;
	}

	// The series line: the automatic colour set through LineFormat() is the one GetLineStyle() draws with.
	internal ElementStyle GetLineFormat() { return m_lineStyle; }

	internal ElementStyle LineFormat() { return m_lineStyle; }

	internal ElementStyle GetSeriesLineStyle()
	{
		return m_seriesLineStyle;
	}

	public BorderWriter SeriesLineStyleRef()
	{
		return m_seriesLineStyle;
	}

	public bool IsEnabled()
	{
		return m_isEnabled;
	}

	public void IsEnabled(bool value)
	{
		m_isEnabled = value;
	}

	internal ElementStyle GetAreaFormat()
	{
		return m_areaFormat;
	}

	public BorderWriter AreaFormatRef()
	{
		return m_areaFormat;
	}

	internal TextBoxLayout GetCategoryLabels()
	{
		return m_categoryLabels;
	}

	public ITextLayout CategoryLabelsRef()
	{
		return m_categoryLabels;
	}

	internal TextBoxLayout GetValueLabels()
	{
		return m_valueLabels;
	}

	public ITextLayout ValueLabelsRef()
	{
		return m_valueLabels;
	}

	public int Rotation()
	{
		return m_rotation;
	}

	/// <summary>
	/// Reduced with the C# remainder, which keeps the sign: 370 becomes 10 and -30 stays -30.
	/// </summary>
	public void Rotation(int value)
	{
		m_rotation = value % 360;
	}

	public int HoleSize()
	{
		return m_holeSize;
	}

	/// <summary>
	/// Clamps instead of ignoring: 5 becomes 10 and 95 becomes 90.
	/// </summary>
	public void HoleSize(int value)
	{
		if (value < 10)
		{
			m_holeSize = 10;
			return;
		}
		if (value > 90)
		{
			m_holeSize = 90;
			return;
		}
		m_holeSize = value;
	}

	public int SecondPlotSize()
	{
		return m_secondPlotSize;
	}

	/// <summary>
	/// Values outside 5 to 200 are ignored, keeping the previous size.
	/// </summary>
	public void SecondPlotSize(int value)
	{
		if (value < 5 || value > 200)
		{
			return;
		}
		m_secondPlotSize = value;
	}

	public bool ShowLeaderLines()
	{
		return m_showLeaderLines;
	}

	public void ShowLeaderLines(bool value)
	{
		m_showLeaderLines = value;
	}

	internal ElementStyle GetSurfaceFormat()
	{
		return m_surfaceFormat;
	}

	public BorderWriter SurfaceFormatRef()
	{
		return m_surfaceFormat;
	}

	public int DepthPercent()
	{
		return m_depthPercent;
	}

	/// <summary>
	/// Only an upper cap applies: 450 is stored as 300.
	/// </summary>
	public void DepthPercent(int value)
	{
		if (value > 300)
		{
			m_depthPercent = 300;
			return;
		}
		m_depthPercent = value;
	}

	public bool ShowDropLines()
	{
		return m_showDropLines;
	}

	public void ShowDropLines(bool value)
	{
		m_showDropLines = value;
	}

	public ToggleKind Layout()
	{
		return m_layout;
	}

	public void Layout(ToggleKind value)
	{
		m_layout = value;
	}

	public int Order()
	{
		return m_order;
	}

	public void Order(int value)
	{
		m_order = value;
	}

	public bool IsReversed()
	{
		return m_isReversed;
	}

	public void IsReversed(bool value)
	{
		m_isReversed = value;
	}

	/// <summary>
	/// True only when every point's primary style is Connector3; an empty point collection also
	/// yields true.
	/// </summary>
	public bool HasAnySeries()
	{
		foreach (ShapeElement point in m_points)
		{
			if (point.GetPrimaryStyle() != ConnectorKind.Connector3)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same test as HasAnySeries, applied to each point's secondary style.
	/// </summary>
	public bool AllSeriesSelected()
	{
		foreach (ShapeElement point in m_points)
		{
			if (point.GetSecondaryStyle() != ConnectorKind.Connector3)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// AddValues and AppendValues both forward to the point collection's AddValues; SetValues
	/// forwards to its SetValues.
	/// </summary>
	public void AddValues(params double[] values)
	{
		GetPoints().AddValues(values);
	}

	public void SetValues(params double[] values)
	{
		GetPoints().SetValues(values);
	}

	public void AppendValues(params double[] values)
	{
		m_points.AddValues(values);
	}

	/// <summary>
	/// The layout mode has no field of its own: it mirrors the smooth flag, Secondary when smooth
	/// and Primary otherwise.
	/// </summary>
	internal AxisKind GetLayoutMode()
	{
		if (IsSmooth())
		{
			return AxisKind.Secondary;
		}
		return AxisKind.Primary;
	}

	/// <summary>
	/// Any value other than Secondary clears the smooth flag.
	/// </summary>
	internal void SetLayoutMode(AxisKind value)
	{
		if (value == AxisKind.Secondary)
		{
			IsSmooth(true);
			return;
		}
		IsSmooth(false);
	}

	internal PatternKind2 GetBaseType()
	{
		return m_baseType;
	}

	internal void SetBaseType(PatternKind2 value)
	{
		m_baseType = value;
	}

	// The names the renderers and the axis solver (which sets it from NextToken, narrowed) give the resolved type.
	internal PatternKind2 GetKind() { return m_baseType; }

	internal void SetResolvedKind(PatternKind2 value) { m_baseType = value; }

	internal PatternKind2 GetResolvedKind() { return m_baseType; }

	/// <summary>
	/// Tests the declared type; an empty array yields false.
	/// </summary>
	internal bool IsAnyType(PatternKind2[] types)
	{
		foreach (PatternKind2 type in types)
		{
			if (NextToken() == type)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same as IsAnyType, but tests the resolved type instead of the declared one.
	/// </summary>
	internal bool IsAnyBaseType(PatternKind2[] types)
	{
		foreach (PatternKind2 type in types)
		{
			if (m_baseType == type)
			{
				return true;
			}
		}
		return false;
	}

	internal ElementList GetOwner()
	{
		return m_owner;
	}

	internal void SetOwner(ElementList value)
	{
		m_owner = value;
	}

	/// <summary>
	/// Position of this series in the owner's inner element list; GetHashCode and BuildDisplayName
	/// depend on it.
	/// </summary>
	internal int GetIndex()
	{
		return m_owner.InnerElements().IndexOf(this);
	}

	public int SeriesNumber()
	{
		return m_seriesNumber;
	}

	public void SeriesNumber(int value)
	{
		m_seriesNumber = value;
	}

	internal bool IsLinked()
	{
		return m_isLinked;
	}

	internal void IsLinked(bool value)
	{
		m_isLinked = value;
	}

	/// <summary>
	/// Shares its type set with IsNumericType, which in addition needs the marker format's
	/// HasMode().
	/// </summary>
	internal bool IsTextType()
	{
		switch (NextToken())
		{
		case PatternKind2.Pattern37:
		case PatternKind2.Pattern38:
		case PatternKind2.Pattern39:
		case PatternKind2.Pattern40:
		case PatternKind2.Pattern41:
		case PatternKind2.Pattern42:
		case PatternKind2.Pattern57:
		case PatternKind2.Pattern58:
		case PatternKind2.Pattern60:
		case PatternKind2.Pattern61:
		case PatternKind2.Pattern62:
		case PatternKind2.Pattern63:
		case PatternKind2.Pattern64:
			return true;
		default:
			return false;
		}
	}

	internal bool IsNumericType()
	{
		switch (NextToken())
		{
		case PatternKind2.Pattern37:
		case PatternKind2.Pattern38:
		case PatternKind2.Pattern39:
		case PatternKind2.Pattern40:
		case PatternKind2.Pattern41:
		case PatternKind2.Pattern42:
		case PatternKind2.Pattern57:
		case PatternKind2.Pattern58:
		case PatternKind2.Pattern60:
		case PatternKind2.Pattern61:
		case PatternKind2.Pattern62:
		case PatternKind2.Pattern63:
		case PatternKind2.Pattern64:
			return GetMarkerFormat().HasMode();
		default:
			return false;
		}
	}

	public int ZOrder()
	{
		return m_zOrder;
	}

	public void ZOrder(int value)
	{
		m_zOrder = value;
	}

	internal bool IsErrorType()
	{
		return NextToken() == PatternKind2.Pattern14;
	}

	/// <summary>
	/// Contains Pattern1 and Pattern4, so every type that passes IsBoolType passes this test too.
	/// </summary>
	internal bool IsStackedType()
	{
		switch (NextToken())
		{
		case PatternKind2.Pattern1:
		case PatternKind2.Pattern4:
		case PatternKind2.Pattern7:
		case PatternKind2.Pattern10:
		case PatternKind2.Pattern15:
		case PatternKind2.Pattern19:
		case PatternKind2.Pattern22:
		case PatternKind2.Pattern25:
		case PatternKind2.Pattern29:
		case PatternKind2.Pattern32:
		case PatternKind2.Pattern38:
		case PatternKind2.Pattern41:
		case PatternKind2.Pattern51:
		case PatternKind2.Pattern54:
			return true;
		default:
			return false;
		}
	}

	internal bool IsBoolType()
	{
		PatternKind2 type = NextToken();
		return type == PatternKind2.Pattern1 || type == PatternKind2.Pattern4;
	}

	/// <summary>
	/// Contains Pattern2 and Pattern5, so every type that passes IsDateType passes this test too.
	/// </summary>
	internal bool IsFormulaType()
	{
		switch (NextToken())
		{
		case PatternKind2.Pattern2:
		case PatternKind2.Pattern5:
		case PatternKind2.Pattern8:
		case PatternKind2.Pattern11:
		case PatternKind2.Pattern16:
		case PatternKind2.Pattern20:
		case PatternKind2.Pattern23:
		case PatternKind2.Pattern26:
		case PatternKind2.Pattern30:
		case PatternKind2.Pattern33:
		case PatternKind2.Pattern39:
		case PatternKind2.Pattern42:
		case PatternKind2.Pattern52:
		case PatternKind2.Pattern55:
			return true;
		default:
			return false;
		}
	}

	internal bool IsDateType()
	{
		PatternKind2 type = NextToken();
		return type == PatternKind2.Pattern2 || type == PatternKind2.Pattern5;
	}

	/// <summary>
	/// Contains Pattern45 and Pattern48, so every type that passes IsStringType passes this test
	/// too.
	/// </summary>
	internal bool IsBlankType()
	{
		switch (NextToken())
		{
		case PatternKind2.Pattern35:
		case PatternKind2.Pattern36:
		case PatternKind2.Pattern44:
		case PatternKind2.Pattern45:
		case PatternKind2.Pattern46:
		case PatternKind2.Pattern47:
		case PatternKind2.Pattern48:
		case PatternKind2.Pattern49:
			return true;
		default:
			return false;
		}
	}

	internal bool IsStringType()
	{
		PatternKind2 type = NextToken();
		return type == PatternKind2.Pattern45 || type == PatternKind2.Pattern48;
	}

	internal bool IsLogicalType()
	{
		switch (NextToken())
		{
		case PatternKind2.Pattern57:
		case PatternKind2.Pattern58:
		case PatternKind2.Pattern59:
			return true;
		default:
			return false;
		}
	}

	internal bool IsGroupedType()
	{
		switch (NextToken())
		{
		case PatternKind2.Pattern12:
		case PatternKind2.Pattern13:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Contains Pattern12 and Pattern13, so every type that passes IsGroupedType passes this test
	/// too.
	/// </summary>
	internal bool IsPercentType()
	{
		switch (NextToken())
		{
		case PatternKind2.Pattern12:
		case PatternKind2.Pattern13:
		case PatternKind2.Pattern60:
		case PatternKind2.Pattern61:
		case PatternKind2.Pattern62:
		case PatternKind2.Pattern63:
		case PatternKind2.Pattern64:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Returns true at the first point whose child shapes report IsSourceEmpty(); an empty point
	/// collection yields false.
	/// </summary>
	internal bool HasSeriesWithData()
	{
		foreach (ShapeElement point in GetPoints())
		{
			if (point.ChildShapes().IsSourceEmpty())
			{
				return true;
			}
		}
		return false;
	}

	public bool IsSelected()
	{
		return m_isSelected;
	}

	public void IsSelected(bool value)
	{
		m_isSelected = value;
	}

	/// <summary>
	/// Until a value is set, types Pattern36, Pattern47 and Pattern48 report 25 and every other
	/// type reports the field's initial 0.
	/// </summary>
	public float Offset()
	{
		if (m_offsetIsDefault)
		{
			PatternKind2 type = m_seriesType;
			if (type == PatternKind2.Pattern36 || type == PatternKind2.Pattern47 || type == PatternKind2.Pattern48)
			{
				return 25f;
			}
		}
		return m_offset;
	}

	/// <summary>
	/// Setting any value, 0 included, ends the type-based default for good.
	/// </summary>
	public void Offset(float value)
	{
		m_offset = value;
		m_offsetIsDefault = false;
	}

	public ErrorCode7 MarkerShape()
	{
		return m_markerShape;
	}

	public void MarkerShape(ErrorCode7 value)
	{
		m_markerShape = value;
	}

	public double BubbleSize()
	{
		return m_bubbleSize;
	}

	public void BubbleSize(double value)
	{
		m_bubbleSize = value;
	}

	/// <summary>
	/// Returns false at the first point whose child shapes cannot render; an empty point collection
	/// yields true.
	/// </summary>
	internal bool HasVisibleSeries()
	{
		foreach (ShapeElement point in m_points)
		{
			if (!point.ChildShapes().CanRender())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Passes false, so the finalizer only sets the disposed flag and releases no owned objects.
	/// </summary>
	~ChartSeriesGroup()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The m_disposed guard makes repeated calls do nothing; the owned objects are released only on
	/// the disposing path, each after a null check.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (m_disposed)
		{
			return;
		}
		if (disposing)
		{
			if (m_shapeProperties != null)
			{
				m_shapeProperties.Dispose();
			}
			if (m_errorBars != null)
			{
				m_errorBars.Dispose();
			}
			if (m_overlay != null)
			{
				m_overlay.Dispose();
			}
			if (m_categoryLabels != null)
			{
				m_categoryLabels.Dispose();
			}
			if (m_valueLabels != null)
			{
				m_valueLabels.Dispose();
			}
			if (m_points != null)
			{
				// Points are disposed one at a time by index, and null slots are skipped.
				for (int i = 0; i < m_points.Count; i++)
				{
					ShapeElement point = m_points.GetItem(i);
					if (point != null)
					{
						point.Dispose();
					}
				}
			}
			if (m_shape != null)
			{
				m_shape.Dispose();
			}
			if (m_entries != null)
			{
				// Legend entries are disposed the same way as points, by index with null entries
				// skipped.
				for (int j = 0; j < m_entries.Count; j++)
				{
					PageView entry = m_entries.GetEntry(j);
					if (entry != null)
					{
						entry.Dispose();
					}
				}
			}
		}
		// Set on both paths, so any later call returns at once.
		m_disposed = true;
	}
}
