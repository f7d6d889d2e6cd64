// Written from its callers (the chart-to-image writer EntryIndexer.4 and EntryIndexer-Select13) for MR269: the chart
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
}

// The text box position: int setters 0 and 1 come after left (2) and top (3) in the writers (EntryIndexer.4 WriteDrawingObject,
// Select13 WriteItemProperties: left, top, "bottom", "right") and are the box's width and height in both implementers (the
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
