/*
 * Holds the settings of one chart series and the formatting objects that belong to it. The
 * constructor stores the owning workbook and chart, records the series type token and builds the
 * sub-objects (data labels, marker, error bars, shape, value items, points, area, line, label and
 * axis-label formats). It then applies type-specific defaults based on that token. Most members
 * are plain getter/setter pairs; some setters clamp or reject out-of-range input, and many
 * predicates classify the series by its type token. Width falls back to an automatic value until
 * set explicitly, and Dispose8 releases the owned sub-objects once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class ChartSeries2 : CellItem
{
    private PagePreview workbook;

    private DataLabelRenderer dataLabels;

    private ChartSeries4 fillFormat;

    private ChartSeries4 borderFormat;

    private LineFormat markerFormat;

    private BrushFactory errorBars;

    private SymbolPainter shapeProperties;

    private string name;

    private bool isSmooth;

    private SampleCollection2 points;

    private bool hasDataLabels;

    private DrawingItemCollection valueItems;

    /// <summary>
    /// Series type token; ApplyTypeDefaults and every Is... predicate below branch on it, so it
    /// must be set before ApplyTypeDefaults runs.
    /// </summary>
    private PatternKind2 nextToken;

    private bool isHidden;

    private bool isExploded;

    private bool isPlotOrderFixed;

    private LineFormat areaFormat;

    private LineFormat lineFormat;

    private LineFormat labelFormat;

    private CellViewport categoryLabels;

    private CellViewport valueLabels;

    private bool isInvertedFlag;

    private int gapWidth;

    private int overlap;

    private int rotation;

    private bool showLeaderLines;

    private LineFormat surfaceFormat;

    private bool showDropLines;

    private ToggleKind layout;

    private int order;

    private bool isReversed;

    /// <summary>
    /// Second type token, read only by ContainsAnyToken and the LastToken accessors.
    /// </summary>
    private PatternKind2 lastToken;

    private DataSourceInfo dataSource;

    private SegmentCollection chart;

    private bool isDirty;

    /// <summary>
    /// Left null unless the type token is Value46 or Value49, in which case ApplyTypeDefaults
    /// creates it; callers of CurrentPoint or PointReference must expect null.
    /// </summary>
    private LayoutNode currentPoint;

    private List<string> categories;

    private int plotOrder;

    private int zOrder;

    private bool isSelected;

    private float width;

    private double bubbleSize;

    /// <summary>
    /// Guards Dispose8 so a second Dispose, or the finalizer after Dispose, does nothing.
    /// </summary>
    private bool disposed;

    private bool isEnabled = true;

    /// <summary>
    /// Starts true and is cleared by the IsInvertedFlag setter; nothing in this class sets it back
    /// to true.
    /// </summary>
    private bool isAutoNamed = true;

    /// <summary>
    /// Default hole size; the HoleSize setter keeps the value within 10 to 90.
    /// </summary>
    private int holeSize = 50;

    private int secondPlotSize = 75;

    private int depthPercent = 100;

    internal Size plotSize = new Size(0, 0);

    /// <summary>
    /// While true, Width() may return the type-based automatic width instead of the stored field;
    /// the Width setter clears it permanently.
    /// </summary>
    private bool isAutoWidth = true;

    private ErrorCode7 markerShape = ErrorCode7.Value1;

    /// <summary>
    /// The type token is stored first because ApplyTypeDefaults reads it at the end. Sub-objects
    /// built before that call must already exist, since the defaults write into markerFormat,
    /// shapeProperties and points. Defaults are applied only here: changing NextToken later does
    /// not re-run them.
    /// </summary>
    internal ChartSeries2(PagePreview A_0, SegmentCollection A_1, PatternKind2 A_2)
    {
        this.workbook = A_0;
        this.chart = A_1;
        this.NextToken(A_2);
        this.dataLabels = new DataLabelRenderer(A_0, this, AreaKind.Value12);
        this.markerFormat = new LineFormat(A_0, BrushStyle.Value8);
        this.errorBars = new BrushFactory(A_0, this, AreaKind.Value6);
        this.shapeProperties = new SymbolPainter(A_0, this);
        this.surfaceFormat = new LineFormat(A_0, BrushStyle.Value20);
        this.valueItems = new DrawingItemCollection(A_0, this);
        this.points = new SampleCollection2(A_0, this);
        // Assigned directly rather than through GapWidth, which would accept 150 anyway since it
        // lies in 0 to 500.
        this.gapWidth = 150;
        this.areaFormat = new LineFormat(A_0, BrushStyle.Value21);
        this.lineFormat = new LineFormat(A_0, BrushStyle.Value22);
        this.labelFormat = new LineFormat(A_0, BrushStyle.Value23);
        this.categoryLabels = new CellViewport(A_0, this, AreaKind.Value14, BrushStyle.Value16);
        this.valueLabels = new CellViewport(A_0, this, AreaKind.Value15, BrushStyle.Value17);
        // Only the value-axis labels get an explicit black colour; the category labels keep
        // whatever CellViewport starts with.
        this.valueLabels.Color(Color.Black);
        this.ApplyTypeDefaults();
    }

    internal LayoutNode CurrentPoint() => this.currentPoint;

    public IWorkbookObject PointReference() => this.currentPoint;

    /// <summary>
    /// Runs two independent switches on the type token, so one type can receive defaults from both.
    /// For example, Value37 first sets the shape to ImageFormat2.Value1 and then sets the marker
    /// end width to 3. Value62 gets the shape, data labels and the marker width. Types not listed
    /// in either switch keep the constructor values.
    /// </summary>
    private void ApplyTypeDefaults()
    {
        switch (this.NextToken())
        {
            case PatternKind2.Value7:
            case PatternKind2.Value8:
            case PatternKind2.Value10:
            case PatternKind2.Value11:
            case PatternKind2.Value15:
            case PatternKind2.Value16:
            case PatternKind2.Value19:
            case PatternKind2.Value20:
                // Overlap(100) lies inside the setter's -100 to 100 range, so it is always
                // applied.
                this.Overlap(100);
                break;
            case PatternKind2.Value37:
            case PatternKind2.Value38:
            case PatternKind2.Value39:
            case PatternKind2.Value57:
            case PatternKind2.Value64:
                this.ShapeProperties().SetShape(ImageFormat2.Value1);
                break;
            case PatternKind2.Value46:
            case PatternKind2.Value49:
                // The new node is parented to the point collection but kept in its own field, and
                // Dispose8 releases it separately.
                this.currentPoint = new LayoutNode(this.workbook);
                this.currentPoint.SetParentHost(this.points);
                this.ShowLeaderLines(true);
                break;
            case PatternKind2.Value60:
                this.markerFormat.Kind(TextAlign.Value0);
                break;
            case PatternKind2.Value61:
                this.HasDataLabels(true);
                break;
            case PatternKind2.Value62:
                this.ShapeProperties().SetShape(ImageFormat2.Value1);
                this.HasDataLabels(true);
                break;
        }

        switch (this.NextToken())
        {
            case PatternKind2.Value37:
            case PatternKind2.Value38:
            case PatternKind2.Value39:
            case PatternKind2.Value40:
            case PatternKind2.Value41:
            case PatternKind2.Value42:
            case PatternKind2.Value57:
            case PatternKind2.Value58:
            case PatternKind2.Value61:
            case PatternKind2.Value62:
            case PatternKind2.Value63:
            case PatternKind2.Value64:
                // Applies to every kind listed here, whether or not the first switch already
                // changed that series' shape.
                this.markerFormat.Ends().Width(3d);
                break;
        }
    }

    /// <summary>
    /// Returns true only when A_0 is this same instance. The reference test returns false for any
    /// other object, and the final chart comparison then compares the field with itself.
    /// </summary>
    public override bool Equals(object A_0)
    {
        if (A_0 == null)
        {
            return false;
        }

        ChartSeries2 other = A_0 as ChartSeries2;
        if (other == null)
        {
            return false;
        }

        if (this != A_0)
        {
            return false;
        }

        return this.chart == other.chart;
    }

    /// <summary>
    /// Built from the series' position in its chart plus the chart's hash, so the value changes if
    /// the series is moved within the chart's item list. A series not in the list has index -1,
    /// giving a first term of 0.
    /// </summary>
    public override int GetHashCode()
    {
        return (this.SeriesIndex() + 1).GetHashCode() + this.chart.GetHashCode();
    }

    internal PagePreview Workbook() => this.workbook;

    internal void Workbook(PagePreview A_0)
    {
        this.workbook = A_0;
    }

    internal DataLabelRenderer DataLabels() => this.dataLabels;

    public IWorkbookStream DataLabelsRef() => this.dataLabels;

    // CellItem's names for three of these values (the interface names them otherwise, in the same order).
    IWorkbookStream CellItem.Stream() => this.DataLabelsRef();

    bool CellItem.HasShadow() => this.HasDataLabels();

    /// <summary>
    /// Because this forwards to Width(), the interface sees 25 for the three auto-width types until
    /// a width is set explicitly.
    /// </summary>
    float CellItem.Transparency() => this.Width();

    public List<string> Categories() => this.categories;

    public void Categories(List<string> A_0)
    {
        this.categories = A_0;
    }

    /// <summary>
    /// Created lazily on first access and shared with FillFormatRef, so both accessors always
    /// return the same instance.
    /// </summary>
    internal ChartSeries4 FillFormat()
    {
        if (this.fillFormat == null)
        {
            this.fillFormat = new ChartSeries4(this.workbook, this);
        }

        return this.fillFormat;
    }

    public SeriesBase FillFormatRef()
    {
        if (this.fillFormat == null)
        {
            this.fillFormat = new ChartSeries4(this.workbook, this);
        }

        return this.fillFormat;
    }

    /// <summary>
    /// Every call sets the border format's visibility to false, even on an instance that already
    /// exists. A visibility set by a caller is lost the next time either border accessor is used.
    /// </summary>
    internal ChartSeries4 BorderFormat()
    {
        if (this.borderFormat == null)
        {
            this.borderFormat = new ChartSeries4(this.workbook, this);
        }

        this.borderFormat.SetVisible(false);
        return this.borderFormat;
    }

    public SeriesBase BorderFormatRef()
    {
        if (this.borderFormat == null)
        {
            this.borderFormat = new ChartSeries4(this.workbook, this);
        }

        this.borderFormat.SetVisible(false);
        return this.borderFormat;
    }

    internal LineFormat MarkerFormat() => this.markerFormat;

    public BorderWriter MarkerFormatRef() => this.markerFormat;

    internal BrushFactory ErrorBars() => this.errorBars;

    public BrushHost ErrorBarsRef() => this.errorBars;

    internal SymbolPainter ShapeProperties() => this.shapeProperties;

    public IStreamReader ShapePropertiesRef() => this.shapeProperties;

    /// <summary>
    /// A null name yields a generated name: the string from RecordTableEnumerator.b followed by the
    /// one-based series index. For example, the third series in the chart (index 2) gets that
    /// prefix followed by 3. Setting the name back to null restores the generated form.
    /// </summary>
    public string Name()
    {
        if (this.name == null)
        {
            return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), this.SeriesIndex() + 1);
        }

        return this.name;
    }

    public void Name(string A_0)
    {
        this.name = A_0;
    }

    internal string DisplayName()
    {
        return this.Name();
    }

    public bool IsSmooth() => this.isSmooth;

    public void IsSmooth(bool A_0)
    {
        this.isSmooth = A_0;
    }

    internal SampleCollection2 Points() => this.points;

    public IFormulaCollection PointsRef() => this.points;

    public bool HasDataLabels() => this.hasDataLabels;

    public void HasDataLabels(bool A_0)
    {
        this.hasDataLabels = A_0;
    }

    internal DrawingItemCollection ValueItems() => this.valueItems;

    public IItemCollection ValueItemsRef() => this.valueItems;

    public PatternKind2 NextToken()
    {
        return this.nextToken;
    }

    public void NextToken(PatternKind2 A_0)
    {
        this.nextToken = A_0;
    }

    public DataSourceInfo DataSource()
    {
        return this.dataSource;
    }

    public void DataSource(DataSourceInfo A_0)
    {
        this.dataSource = A_0;
    }

    public bool IsInvertedFlag() => this.isInvertedFlag;

    /// <summary>
    /// Besides storing the flag, this clears isAutoNamed for the rest of the object's life.
    /// </summary>
    public void IsInvertedFlag(bool A_0)
    {
        this.isInvertedFlag = A_0;
        this.isAutoNamed = false;
    }

    internal bool IsAutoNamed() => this.isAutoNamed;

    public int GapWidth() => this.gapWidth;

    /// <summary>
    /// Values outside 0 to 500 are ignored rather than clamped, so GapWidth(600) leaves the
    /// previous value in place.
    /// </summary>
    public void GapWidth(int A_0)
    {
        if (A_0 >= 0 && A_0 <= 500)
        {
            this.gapWidth = A_0;
        }
    }

    public int Overlap() => this.overlap;

    /// <summary>
    /// Same rule as GapWidth: a value outside -100 to 100 is dropped silently and the old overlap
    /// is kept.
    /// </summary>
    public void Overlap(int A_0)
    {
        if (A_0 >= -100 && A_0 <= 100)
        {
            this.overlap = A_0;
        }
    }

    public bool IsHidden() => this.isHidden;

    public void IsHidden(bool A_0)
    {
        this.isHidden = A_0;
    }

    public bool IsExploded() => this.isExploded;

    public void IsExploded(bool A_0)
    {
        this.isExploded = A_0;
    }

    public bool IsPlotOrderFixed() => this.isPlotOrderFixed;

    public void IsPlotOrderFixed(bool A_0)
    {
        this.isPlotOrderFixed = A_0;
    }

    internal LineFormat LineFormat() => this.lineFormat;

    public BorderWriter LineFormatRef()
    {
        return this.lineFormat;
    }

    internal LineFormat LabelFormat() => this.labelFormat;

    public BorderWriter LabelFormatRef()
    {
        return this.labelFormat;
    }

    public bool IsEnabled() => this.isEnabled;

    public void IsEnabled(bool A_0)
    {
        this.isEnabled = A_0;
    }

    public bool IsDirty() => this.isDirty;

    public void IsDirty(bool A_0)
    {
        this.isDirty = A_0;
    }

    internal LineFormat AreaFormat() => this.areaFormat;

    public BorderWriter AreaFormatRef()
    {
        return this.areaFormat;
    }

    internal CellViewport CategoryLabels() => this.categoryLabels;

    public ITextLayout CategoryLabelsRef()
    {
        return this.categoryLabels;
    }

    internal CellViewport ValueLabels() => this.valueLabels;

    public ITextLayout ValueLabelsRef()
    {
        return this.valueLabels;
    }

    public int Rotation() => this.rotation;

    /// <summary>
    /// Uses the C# remainder, which keeps the sign of the input: 370 becomes 10, 720 becomes 0 and
    /// -30 stays -30.
    /// </summary>
    public void Rotation(int A_0)
    {
        this.rotation = A_0 % 360;
    }

    public int HoleSize() => this.holeSize;

    /// <summary>
    /// Clamps rather than ignores: 5 becomes 10, 95 becomes 90, and values from 10 to 90 are stored
    /// as given.
    /// </summary>
    public void HoleSize(int A_0)
    {
        if (A_0 < 10)
        {
            this.holeSize = 10;
            return;
        }

        if (A_0 > 90)
        {
            this.holeSize = 90;
            return;
        }

        this.holeSize = A_0;
    }

    public int SecondPlotSize() => this.secondPlotSize;

    /// <summary>
    /// Ignores values outside 5 to 200, leaving the previous size.
    /// </summary>
    public void SecondPlotSize(int A_0)
    {
        if (A_0 >= 5 && A_0 <= 200)
        {
            this.secondPlotSize = A_0;
        }
    }

    public bool ShowLeaderLines() => this.showLeaderLines;

    public void ShowLeaderLines(bool A_0)
    {
        this.showLeaderLines = A_0;
    }

    internal LineFormat SurfaceFormat() => this.surfaceFormat;

    public BorderWriter SurfaceFormatRef() => this.surfaceFormat;

    public int DepthPercent() => this.depthPercent;

    /// <summary>
    /// Only the upper bound is enforced: 450 is stored as 300, while any value up to 300 is stored
    /// unchanged.
    /// </summary>
    public void DepthPercent(int A_0)
    {
        if (A_0 > 300)
        {
            this.depthPercent = 300;
            return;
        }

        this.depthPercent = A_0;
    }

    public bool ShowDropLines() => this.showDropLines;

    public void ShowDropLines(bool A_0)
    {
        this.showDropLines = A_0;
    }

    public ToggleKind Layout() => this.layout;

    public void Layout(ToggleKind A_0)
    {
        this.layout = A_0;
    }

    public int Order() => this.order;

    public void Order(int A_0)
    {
        this.order = A_0;
    }

    public bool IsReversed() => this.isReversed;

    public void IsReversed(bool A_0)
    {
        this.isReversed = A_0;
    }

    /// <summary>
    /// Returns false as soon as one point's primary style differs from ConnectorKind.Value3. It
    /// returns true only when every point has that style, which includes an empty collection.
    /// </summary>
    public bool HasPointsWithFormat()
    {
        foreach (LayoutNode node in this.points)
        {
            if (node.GetPrimaryStyle() != ConnectorKind.Value3)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same scan as HasPointsWithFormat but on the secondary style; an empty collection also gives
    /// true.
    /// </summary>
    public bool HasPointsWithData()
    {
        foreach (LayoutNode node in this.points)
        {
            if (node.GetSecondaryStyle() != ConnectorKind.Value3)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// AddValues and AddPointValues both reach the same collection method; SetValues instead goes
    /// through UpdateValues on that collection.
    /// </summary>
    public void AddValues(params double[] A_0)
    {
        this.Points().AddValues(A_0);
    }

    public void SetValues(params double[] A_0)
    {
        this.Points().UpdateValues(A_0);
    }

    public void AddPointValues(params double[] A_0)
    {
        this.points.AddValues(A_0);
    }

    /// <summary>
    /// Maps the smoothing flag to an AxisKind: Value2 when smooth, otherwise Value1.
    /// </summary>
    internal AxisKind Visibility()
    {
        if (this.IsSmooth())
        {
            return AxisKind.Value2;
        }

        return AxisKind.Value1;
    }

    /// <summary>
    /// Any kind other than AxisKind.Value2 turns smoothing off.
    /// </summary>
    internal void Visibility(AxisKind A_0)
    {
        if (A_0 == AxisKind.Value2)
        {
            this.IsSmooth(true);
            return;
        }

        this.IsSmooth(false);
    }

    internal PatternKind2 LastToken() => this.lastToken;

    internal void LastToken(PatternKind2 A_0)
    {
        this.lastToken = A_0;
    }

    /// <summary>
    /// Compares each entry with the type token (NextToken) and stops at the first match; an empty
    /// array gives false.
    /// </summary>
    internal bool ContainsToken(PatternKind2[] A_0)
    {
        foreach (PatternKind2 kind in A_0)
        {
            if (this.NextToken() == kind)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike ContainsToken, this matches against lastToken, not the type token.
    /// </summary>
    internal bool ContainsAnyToken(PatternKind2[] A_0)
    {
        foreach (PatternKind2 kind in A_0)
        {
            if (this.lastToken == kind)
            {
                return true;
            }
        }

        return false;
    }

    internal SegmentCollection Chart() => this.chart;

    internal void Chart(SegmentCollection A_0)
    {
        this.chart = A_0;
    }

    /// <summary>
    /// Derived from the chart's item list on each call, so it reflects the current position. It
    /// depends on chart being non-null, which the constructor sets from its argument.
    /// </summary>
    internal int SeriesIndex()
    {
        return this.chart.Items.IndexOf(this);
    }

    public int PlotOrder() => this.plotOrder;

    public void PlotOrder(int A_0)
    {
        this.plotOrder = A_0;
    }

    /// <summary>
    /// Returns true for thirteen type tokens: Value37 to Value42, Value57, Value58 and Value60 to
    /// Value64.
    /// </summary>
    internal bool IsPrefixOperator()
    {
        switch (this.NextToken())
        {
            case PatternKind2.Value37:
            case PatternKind2.Value38:
            case PatternKind2.Value39:
            case PatternKind2.Value40:
            case PatternKind2.Value41:
            case PatternKind2.Value42:
            case PatternKind2.Value57:
            case PatternKind2.Value58:
            case PatternKind2.Value60:
            case PatternKind2.Value61:
            case PatternKind2.Value62:
            case PatternKind2.Value63:
            case PatternKind2.Value64:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Accepts the same token set as IsPrefixOperator, but for those tokens the answer comes from
    /// the marker format's HasKind.
    /// </summary>
    internal bool IsArithmeticOperator()
    {
        switch (this.NextToken())
        {
            case PatternKind2.Value37:
            case PatternKind2.Value38:
            case PatternKind2.Value39:
            case PatternKind2.Value40:
            case PatternKind2.Value41:
            case PatternKind2.Value42:
            case PatternKind2.Value57:
            case PatternKind2.Value58:
            case PatternKind2.Value60:
            case PatternKind2.Value61:
            case PatternKind2.Value62:
            case PatternKind2.Value63:
            case PatternKind2.Value64:
                return this.MarkerFormat().HasKind();
            default:
                return false;
        }
    }

    internal bool IsSeparator()
    {
        return this.NextToken() == PatternKind2.Value14;
    }

    /// <summary>
    /// Returns true for the fourteen tokens listed; IsRangeOperator tests a two-member subset of
    /// them (Value1 and Value4).
    /// </summary>
    internal bool IsFunctionStart()
    {
        switch (this.NextToken())
        {
            case PatternKind2.Value1:
            case PatternKind2.Value4:
            case PatternKind2.Value7:
            case PatternKind2.Value10:
            case PatternKind2.Value15:
            case PatternKind2.Value19:
            case PatternKind2.Value22:
            case PatternKind2.Value25:
            case PatternKind2.Value29:
            case PatternKind2.Value32:
            case PatternKind2.Value38:
            case PatternKind2.Value41:
            case PatternKind2.Value51:
            case PatternKind2.Value54:
                return true;
            default:
                return false;
        }
    }

    internal bool IsRangeOperator()
    {
        PatternKind2 kind = this.NextToken();
        return kind == PatternKind2.Value1 || kind == PatternKind2.Value4;
    }

    /// <summary>
    /// Returns true for the fourteen tokens listed; IsStringOperator tests a two-member subset of
    /// them (Value2 and Value5).
    /// </summary>
    internal bool IsUnaryOperator()
    {
        switch (this.NextToken())
        {
            case PatternKind2.Value2:
            case PatternKind2.Value5:
            case PatternKind2.Value8:
            case PatternKind2.Value11:
            case PatternKind2.Value16:
            case PatternKind2.Value20:
            case PatternKind2.Value23:
            case PatternKind2.Value26:
            case PatternKind2.Value30:
            case PatternKind2.Value33:
            case PatternKind2.Value39:
            case PatternKind2.Value42:
            case PatternKind2.Value52:
            case PatternKind2.Value55:
                return true;
            default:
                return false;
        }
    }

    internal bool IsStringOperator()
    {
        PatternKind2 kind = this.NextToken();
        return kind == PatternKind2.Value2 || kind == PatternKind2.Value5;
    }

    /// <summary>
    /// Returns true for Value35, Value36 and Value44 to Value49. Value46 and Value49 are also the
    /// types for which ApplyTypeDefaults creates currentPoint.
    /// </summary>
    internal bool IsNumberStart()
    {
        switch (this.NextToken())
        {
            case PatternKind2.Value35:
            case PatternKind2.Value36:
            case PatternKind2.Value44:
            case PatternKind2.Value45:
            case PatternKind2.Value46:
            case PatternKind2.Value47:
            case PatternKind2.Value48:
            case PatternKind2.Value49:
                return true;
            default:
                return false;
        }
    }

    internal bool IsErrorLiteral()
    {
        switch (this.NextToken())
        {
            case PatternKind2.Value57:
            case PatternKind2.Value58:
            case PatternKind2.Value59:
                return true;
            default:
                return false;
        }
    }

    internal bool IsBooleanToken()
    {
        switch (this.NextToken())
        {
            case PatternKind2.Value12:
            case PatternKind2.Value13:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Combines the two tokens of IsBooleanToken with Value60 to Value64.
    /// </summary>
    internal bool IsLogicalOperator()
    {
        switch (this.NextToken())
        {
            case PatternKind2.Value12:
            case PatternKind2.Value13:
            case PatternKind2.Value60:
            case PatternKind2.Value61:
            case PatternKind2.Value62:
            case PatternKind2.Value63:
            case PatternKind2.Value64:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true at the first point whose footer element reports GetIsDirty; an empty collection
    /// gives false.
    /// </summary>
    internal bool HasUnsetPoints()
    {
        foreach (LayoutNode node in this.Points())
        {
            if (node.GetFooterElement().GetIsDirty())
            {
                return true;
            }
        }

        return false;
    }

    public int ZOrder() => this.zOrder;

    public void ZOrder(int A_0)
    {
        this.zOrder = A_0;
    }

    public bool IsSelected() => this.isSelected;

    public void IsSelected(bool A_0)
    {
        this.isSelected = A_0;
    }

    /// <summary>
    /// While no explicit width has been set, the types Value36, Value47 and Value48 report 25.
    /// Every other type reports the stored field, which starts at 0. After any call to the setter,
    /// the stored value is returned for all types.
    /// </summary>
    public float Width()
    {
        if (this.isAutoWidth)
        {
            PatternKind2 kind = this.nextToken;
            if (kind == PatternKind2.Value36 || kind == PatternKind2.Value47 || kind == PatternKind2.Value48)
            {
                return 25f;
            }
        }

        return this.width;
    }

    /// <summary>
    /// Calling the setter, even with 0, switches off the automatic width for good.
    /// </summary>
    public void Width(float A_0)
    {
        this.width = A_0;
        this.isAutoWidth = false;
    }

    public ErrorCode7 MarkerShape() => this.markerShape;

    public void MarkerShape(ErrorCode7 A_0)
    {
        this.markerShape = A_0;
    }

    public double BubbleSize() => this.bubbleSize;

    public void BubbleSize(double A_0)
    {
        this.bubbleSize = A_0;
    }

    /// <summary>
    /// Returns false at the first point whose footer element does not need a refresh. An empty
    /// point collection counts as all default and gives true.
    /// </summary>
    internal bool AllFormatsDefault()
    {
        foreach (LayoutNode node in this.points)
        {
            if (!node.GetFooterElement().NeedsRefresh())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The finalizer passes false, so only the disposed flag is set and no sub-object is touched
    /// from the finalizer thread.
    /// </summary>
    ~ChartSeries2()
    {
        this.Dispose8(false);
    }

    /// <summary>
    /// SuppressFinalize follows the managed cleanup so the finalizer does not run again for an
    /// already disposed object.
    /// </summary>
    public void Dispose()
    {
        this.Dispose8(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The flag check makes repeated calls harmless. Owned objects are released only when A_0 is
    /// true, which is the Dispose path.
    /// </summary>
    protected virtual void Dispose8(bool A_0)
    {
        if (this.disposed)
        {
            return;
        }

        if (A_0)
        {
            if (this.dataLabels != null)
            {
                this.dataLabels.Dispose();
            }

            if (this.errorBars != null)
            {
                this.errorBars.Dispose();
            }

            if (this.categoryLabels != null)
            {
                this.categoryLabels.Dispose();
            }

            if (this.valueLabels != null)
            {
                this.valueLabels.Dispose();
            }

            if (this.points != null)
            {
                // Points are visited by index through GetSample and null entries are skipped. The
                // same pattern is used for valueItems below.
                for (int i = 0; i < this.points.Count; i++)
                {
                    LayoutNode node = this.points.GetSample(i);
                    if (node != null)
                    {
                        node.Dispose();
                    }
                }
            }

            // Disposed here as well as being parented to the points collection.
            if (this.currentPoint != null)
            {
                this.currentPoint.Dispose();
            }

            if (this.valueItems != null)
            {
                for (int i = 0; i < this.valueItems.Count; i++)
                {
                    DrawingItem item = this.valueItems.GetItem(i);
                    if (item != null)
                    {
                        item.Dispose();
                    }
                }
            }
        }

        // Set on both paths, so after the finalizer or Dispose no later call repeats the cleanup.
        this.disposed = true;
    }
}
