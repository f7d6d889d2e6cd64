// Written from its callers (the chart-to-image writer EntryIndexer.TryParseNumber and EntryIndexer.Nodes): the chart
// interfaces' members those writers set, forwarded to what the implementers hold under their own names. The writers' hashed
// names __n<k> are sha256 of k, the k-th member with the same parameter list in the implementers' declaration order (both
// implementers of each interface declare the same members in the same order; e.g. IWorkbookStream's parameterless member
// 16 is DataLabelRenderer.Pages(), the text runs the writer hands to WriteRichTextRuns).
using System.Collections;
using System.Drawing;

// The chart palette: both implementers hold one Color[] setter under this name.
internal partial interface IRecordReader
{
    void SetPalette(Color[] colors);
}

// The marker format: the one int setter (size) and the one ImageFormat2 setter (shape).
internal partial interface IStreamReader
{
    void SetScale(int value);

    void SetFormat(ImageFormat2 value);
}

internal partial class SymbolPainter
{
    BrushHost IStreamReader.Host()
    {
        return GetCanvasView();
    }

    ImageFormat2 IStreamReader.Format()
    {
        return GetShape();
    }

    void IStreamReader.SetScale(int value)
    {
        SetSize(value);
    }

    void IStreamReader.SetFormat(ImageFormat2 value)
    {
        SetShape(value);
    }
}

internal partial class RenderContext
{
    BrushHost IStreamReader.Host()
    {
        return Renderer;
    }

    BorderWriter IStreamReader.Layout()
    {
        return Layout;
    }

    int IStreamReader.Scale()
    {
        return Scale;
    }

    ImageFormat2 IStreamReader.Format()
    {
        return ImageFormat;
    }

    void IStreamReader.SetScale(int value)
    {
        Scale = value;
    }

    void IStreamReader.SetFormat(ImageFormat2 value)
    {
        ImageFormat = value;
    }
}

// The data label: DataLabelRenderer (PagePreview) has these public under the names below; PageOverlay (ChartView) holds the
// same members in the same places (its CanCommit/IsSourceEmpty are DataLabelRenderer's HasPendingWork/CanRender statement for
// statement: Pinned = Modified, Highlighted = Hidden), and its FillStyle/Separator stand where SetMode/SetText stand.
internal partial interface IWorkbookStream
{
    ITextLayout GetLayout();

    ITextRunCollection Pages();

    void SetIsModified(bool value);

    void SetIsExpanded(bool value);

    void SetIsLocked(bool value);

    void SetIsHidden(bool value);
}

internal partial class PageOverlay
{
    ITextLayout IWorkbookStream.GetLayout()
    {
        return GetDocumentView();
    }

    ITextRunCollection IWorkbookStream.Pages()
    {
        return GetEntries();
    }

    void IWorkbookStream.SetIsModified(bool value)
    {
        SetIsPinned(value);
    }

    void IWorkbookStream.SetIsExpanded(bool value)
    {
        SetIsCollapsed(value);
    }

    void IWorkbookStream.SetIsHidden(bool value)
    {
        SetIsHighlighted(value);
    }

    void IWorkbookStream.SetMode(ModeKind value)
    {
        SetFillStyle(value);
    }

    void IWorkbookStream.SetText(string value)
    {
        SetSeparator(value);
    }

    bool IWorkbookStream.GetIsVisible()
    {
        return GetIsBusy();
    }
}

// GetIsVisible: the interface lists its members in the implementers' order (SetIsDirty, GetIsLocked, GetIsVisible, SetIsBusy,
// GetAnchor ...); the one bool getter between GetIsLocked and SetIsBusy is GetIsBusy. Nothing calls it through the interface.
internal partial class DataLabelRenderer
{
    bool IWorkbookStream.GetIsVisible()
    {
        return GetIsBusy();
    }
}

// The text box position: int setters 0 and 1 come after left (2) and top (3) in the writers (EntryIndexer.TryParseNumber WriteDrawingObject,
// EntryIndexer.Nodes WriteItemProperties: left, top, "bottom", "right") and are the box's width and height in both implementers (the
// setters that clear the auto-size flag). Bool setter 4 is CellViewport.ChildContainer, TextBoxLayout.IsDefault (the one flag
// left after IsAutoWidth/IsAutoHeight/IsAutoSize and UseChartUnits = Visible; both start true).
internal partial interface ITextLayout
{
    void SetBottom(int value);

    void SetRight(int value);

    void SetChildContainer(bool value);
}

internal partial class TextBoxLayout
{
    void ITextLayout.SetBottom(int value)
    {
        BoundsWidth(value);
    }

    void ITextLayout.SetRight(int value)
    {
        BoundsHeight(value);
    }

    void ITextLayout.SetChildContainer(bool value)
    {
        IsDefault(value);
    }
}

internal partial class CellViewport
{
    void ITextLayout.SetBottom(int value)
    {
        Width = value;
    }

    void ITextLayout.SetRight(int value)
    {
        Height = value;
    }

    void ITextLayout.SetChildContainer(bool value)
    {
        ChildContainer = value;
    }
}

// The error bar: the setters of its getters' values, in the same places in both implementers (ChartSeries3, ChartSeries4).
internal partial interface SeriesBase
{
    void SetScale(double value);

    void Kind(ChartKind value);

    void Bounds(StepKind2 value);

    void IsEmpty(bool value);
}

internal partial class ChartSeries3
{
    void SeriesBase.Kind(ChartKind value)
    {
        SetPosition(value);
    }

    void SeriesBase.Bounds(StepKind2 value)
    {
        SetLayout(value);
    }

    void SeriesBase.IsEmpty(bool value)
    {
        SetEnabled(value);
    }
}

internal partial class ChartSeries4
{
    void SeriesBase.Kind(ChartKind value)
    {
        SetKind(value);
    }

    void SeriesBase.Bounds(StepKind2 value)
    {
        SetStyle(value);
    }

    void SeriesBase.IsEmpty(bool value)
    {
        SetVisible(value);
    }
}

// BrushHost/BorderWriter members nothing calls through the interface yet, each the implementers' one public member of its
// type: the fill's auto-tracked flag, its fill type, and the line kind Kind(value) sets.
internal partial class BrushFactory
{
    bool BrushHost.IsEmpty
    {
        get { return InvertIfNegative; }
    }

    TextAlign BrushHost.Alignment
    {
        get { return FillType; }
    }
}

internal partial class TileStyle
{
    bool BrushHost.IsEmpty
    {
        get { return IsCustom; }
    }

    TextAlign BrushHost.Alignment
    {
        get { return Mode; }
    }
}

internal partial class LineFormat
{
    TextAlign BorderWriter.Source()
    {
        return Kind();
    }
}

internal partial class ElementStyle
{
    TextAlign BorderWriter.Source()
    {
        return GetMode();
    }
}

// The chart's axis views after HorizontalBarView (primary category) and VerticalBarView (secondary category): the
// CellWriter2 getters 2 to 4 of both implementers, made for the axis kinds 1, 3 and 4 (ChartView's constructor passes
// (ElementKind)0, 2, 1, 3, 4 in getter order; PagePreview's makes the same five with the same hidden ones, the secondary
// axes 2 and 3 and the series axis 4). 1/3 are the value axes, 0/2 the category axes (ElementKind, LabelRenderer.GetLabelInterval).
internal partial interface IRecordReader
{
    CellWriter2 ValueAxisView();

    CellWriter2 SecondaryValueView();

    CellWriter2 SeriesView();
}

internal partial class ChartView
{
    CellWriter2 IRecordReader.ValueAxisView()
    {
        return GetTitleBoxView();
    }

    CellWriter2 IRecordReader.SecondaryValueView()
    {
        return GetLegendView();
    }

    CellWriter2 IRecordReader.SeriesView()
    {
        return GetDataLabelsView();
    }
}

internal partial class PagePreview
{
    CellWriter2 IRecordReader.ValueAxisView()
    {
        return RulerTopView();
    }

    CellWriter2 IRecordReader.SecondaryValueView()
    {
        return RulerLeftView;
    }

    CellWriter2 IRecordReader.SeriesView()
    {
        return CornerBarView;
    }
}

// The axis setters EntryIndexer.Nodes WriteElement calls. Each value setter is the one that clears the auto flag the writer sets
// just before it (ChartLayout: LowerBound clears what FitToPageEnabled sets, UpperBound calls ShowGridlinesEnabled(false),
// LowerLimit clears what ZoomEnabled sets, UpperLimit calls CenterVertically(false); LogarithmicAxis: Interval, Step,
// Offset, BottomMargin(double) the same). The name, tick orientation, crossing mode and direction are the one setter of
// their type on both implementers.
internal partial interface CellWriter2
{
    void SetName(string value);

    void SetMarkerKind(Orientation2 value);

    void SetValueMode(AlignMode value);

    void SetWidth(double value);

    void SetMinimumSize(double value);

    void SetAlternateValue(double value);

    void SetNumericValue(double value);

    void SetAlignment(Alignment6 value);
}

internal partial class ChartLayout
{
    void CellWriter2.SetName(string value)
    {
        Caption(value);
    }

    void CellWriter2.SetMarkerKind(Orientation2 value)
    {
        PrimaryScale(value);
    }

    void CellWriter2.SetValueMode(AlignMode value)
    {
        UpdateStatus(value);
    }

    void CellWriter2.SetWidth(double value)
    {
        LowerBound(value);
    }

    void CellWriter2.SetMinimumSize(double value)
    {
        UpperBound(value);
    }

    void CellWriter2.SetAlternateValue(double value)
    {
        LowerLimit(value);
    }

    void CellWriter2.SetNumericValue(double value)
    {
        UpperLimit(value);
    }

    void CellWriter2.SetAlignment(Alignment6 value)
    {
        Direction(value);
    }
}

internal partial class LogarithmicAxis
{
    void CellWriter2.SetName(string value)
    {
        Caption(value);
    }

    void CellWriter2.SetMarkerKind(Orientation2 value)
    {
        Orientation(value);
    }

    void CellWriter2.SetValueMode(AlignMode value)
    {
        State(value);
    }

    void CellWriter2.SetWidth(double value)
    {
        Interval(value);
    }

    void CellWriter2.SetMinimumSize(double value)
    {
        Step(value);
    }

    void CellWriter2.SetAlternateValue(double value)
    {
        Offset(value);
    }

    void CellWriter2.SetNumericValue(double value)
    {
        BottomMargin(value);
    }

    void CellWriter2.SetAlignment(Alignment6 value)
    {
        Anchor(value);
    }
}

// More of the axis setters and targets, proven from the reverse copy PageRenderer.ApplyFormat/ApplyBarFormat
// (IsFilled <- ShowGridlines(), ColumnCount <- Copies(), Frame/SecondFrame/ThirdFrame <- the ValueRange getters 0/1/2), from
// the setters' own statements (the first ValueRange setter clears bool 4, the writer's FrameVisible flag, which the interface
// names BlackAndWhite: the hashed copier ArrayConstantReader.MaxCells WriteRow, AxisScaleSolver.LargeGap CopyProperties with the interface
// names, copies parameterless member 10 = BlackAndWhite() into bool setter 4 before the ValueRange 0; ChartElementFormat's
// ColumnCount clears HasHeader as the renderers' auto label interval CenterHorizontally()/IntervalAuto goes with Copies), and
// from the axis-line record ids 0/1/2 the .xls writer gives Border/Line/SecondLine (LogarithmicAxis: axis line, Header()'s
// gridlines, minor gridlines; the minor gridlines are the interface's Footer(), between Header() and TopMargin() in the
// implementers' order). The title is the one IDocumentSession the axis holds (PageRenderer reads its text there).
internal partial interface CellWriter2
{
    void SetFilled(bool value);

    void SetFrameKind(ValueRange value);

    void SetSecondFrameKind(ValueRange value);

    void SetThirdFrameKind(ValueRange value);

    void SetHasHeader(bool value);

    void SetColumnCount(int value);

    void SetColumnIndex(int value);

    BorderWriter BorderTarget();

    IDocumentSession TitleTarget();
}

internal partial class ChartLayout
{
    void CellWriter2.SetFilled(bool value)
    {
        ShowGridlines(value);
    }

    bool CellWriter2.BlackAndWhite()
    {
        return IsInitialized();
    }

    void CellWriter2.BlackAndWhite(bool value)
    {
        IsInitialized(value);
    }

    void CellWriter2.SetFrameKind(ValueRange value)
    {
        PrimaryUnit(value);
    }

    void CellWriter2.SetSecondFrameKind(ValueRange value)
    {
        LowerUnit(value);
    }

    void CellWriter2.SetThirdFrameKind(ValueRange value)
    {
        UpperUnit(value);
    }

    void CellWriter2.SetHasHeader(bool value)
    {
        CenterHorizontally(value);
    }

    void CellWriter2.SetColumnCount(int value)
    {
        Copies(value);
    }

    void CellWriter2.SetColumnIndex(int value)
    {
        MaxSegments(value);
    }

    BorderWriter CellWriter2.BorderTarget()
    {
        return PrimaryAxisSource();
    }

    BorderWriter CellWriter2.Footer()
    {
        return TertiaryAxisSource();
    }

    IDocumentSession CellWriter2.TitleTarget()
    {
        return ScrollerSource();
    }
}

internal partial class LogarithmicAxis
{
    void CellWriter2.SetFilled(bool value)
    {
        ShowGridlines(value);
    }

    bool CellWriter2.BlackAndWhite()
    {
        return ShowGridLines();
    }

    void CellWriter2.BlackAndWhite(bool value)
    {
        IsVisible(value);
    }

    void CellWriter2.SetFrameKind(ValueRange value)
    {
        Kind(value);
    }

    void CellWriter2.SetSecondFrameKind(ValueRange value)
    {
        Scale(value);
    }

    void CellWriter2.SetThirdFrameKind(ValueRange value)
    {
        Format(value);
    }

    void CellWriter2.SetHasHeader(bool value)
    {
        IsIntervalAuto(value);
    }

    void CellWriter2.SetColumnCount(int value)
    {
        Copies(value);
    }

    void CellWriter2.SetColumnIndex(int value)
    {
        MaxLabelCount(value);
    }

    BorderWriter CellWriter2.BorderTarget()
    {
        return MajorAxisView();
    }

    BorderWriter CellWriter2.Footer()
    {
        return LabelAxisView();
    }

    IDocumentSession CellWriter2.TitleTarget()
    {
        return LegendInterface();
    }
}

// The data table the writer fills (EntryIndexer.Nodes WriteContent: the sheet's BinaryPart): the one IPropertyHolder each implementer
// holds, the same part PageRenderer sizes from ChartView.GetChartBorder() / PagePreview.ToolbarHost().
internal partial interface IRecordReader
{
    IPropertyHolder DataTableView();
}

internal partial class ChartView
{
    IPropertyHolder IRecordReader.DataTableView()
    {
        return GetChartBorderView();
    }
}

internal partial class PagePreview
{
    IPropertyHolder IRecordReader.DataTableView()
    {
        return ToolbarView;
    }
}

// The axis scaling the writer sets: the scaling writer SheetXmlWriter.FormatValue WriteNode writes IsLocked as the
// orientation and BlurRadius as the log base when IsHidden; the renderers take log10 of the limits when bool 1
// (IsUpdating/IsAutoScaled) is set, reverse on bool 2 (FitToPage(), AxisScaleSolver.BuildSeries atMaximum) and log-transform double
// 0 as the crossing value (ArrayConstantReader.ExtraSpacing: Minimum); double 1 is LogarithmicAxis's log base (Zoom() returns it).
// The crossing setter also switches the crossing mode the writer sets just before (UpdateStatus/State); bool 0 is the
// axis's visible flag (the one left, both starting true as ChartElementFormat.IsVisible).
internal partial interface CellWriter2
{
    void SetVisible(bool value);

    void SetHidden(bool value);

    void SetLocked(bool value);

    void SetScale(double value);

    void SetBlurRadius(double value);
}

internal partial class ChartLayout
{
    void CellWriter2.SetVisible(bool value)
    {
        IsVisible(value);
    }

    void CellWriter2.SetHidden(bool value)
    {
        IsUpdating(value);
    }

    void CellWriter2.SetLocked(bool value)
    {
        IsEnabled(value);
    }

    void CellWriter2.SetScale(double value)
    {
        ZoomLevel(value);
    }

    void CellWriter2.SetBlurRadius(double value)
    {
        Zoom(value);
    }
}

internal partial class LogarithmicAxis
{
    void CellWriter2.SetVisible(bool value)
    {
        IsEnabled(value);
    }

    void CellWriter2.SetHidden(bool value)
    {
        IsAutoScaled(value);
    }

    void CellWriter2.SetLocked(bool value)
    {
        IsReversed(value);
    }

    void CellWriter2.SetScale(double value)
    {
        Minimum(value);
    }

    void CellWriter2.SetBlurRadius(double value)
    {
        LogBase(value);
    }
}
