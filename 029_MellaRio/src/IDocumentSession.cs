// Written from its callers: IDocumentSession, the title/label text box the chart-to-image renderer (EntryIndexer) fills
// (StrokeContext on a ChartView, RotatedTextBox on a PagePreview), and the IRecordReader members ChartView and
// PagePreview hold under other names or as properties, forwarded explicitly (as in the other IRecordReader partial).

internal interface IDocumentSession
{
    ITextLayout GetLayout();

    string Title();

    void SetText(string value);

    int GetRotation();

    void SetRotation(int value);

    ITextRunCollection GetRunWriter();

    void SetAlignment(PatternKind value);

    void ApplyPrimary(PatternKind value);
}

internal partial class StrokeContext
{
    // The label: Title() reads it.
    void IDocumentSession.SetText(string value)
    {
        SetLabel(value);
    }

    // index stays "fresh" until set, as RotatedTextBox's rotation stays default until set.
    int IDocumentSession.GetRotation()
    {
        return GetIndex();
    }

    void IDocumentSession.SetRotation(int value)
    {
        SetIndex(value);
    }

    ITextRunCollection IDocumentSession.GetRunWriter()
    {
        return Items();
    }

    // The first alignment of the pair whose second is Secondary()/ApplyPrimary.
    void IDocumentSession.SetAlignment(PatternKind value)
    {
        SetStartCap(value);
    }
}

internal partial class RotatedTextBox
{
    ITextLayout IDocumentSession.GetLayout()
    {
        return TextFormat();
    }

    void IDocumentSession.SetText(string value)
    {
        Text(value);
    }

    int IDocumentSession.GetRotation()
    {
        return Rotation();
    }

    void IDocumentSession.SetRotation(int value)
    {
        Rotation(value);
    }

    ITextRunCollection IDocumentSession.GetRunWriter()
    {
        return TextRuns();
    }

    void IDocumentSession.SetAlignment(PatternKind value)
    {
        HorizontalAlignment(value);
    }
}

internal partial interface IRecordReader
{
    // The output's title box: ChartView.GetSeriesFactoryView, PagePreview.ZoomControlView.
    IDocumentSession Title();
}

internal partial class ChartView
{
    IDocumentSession IRecordReader.Title()
    {
        return GetSeriesFactoryView();
    }

    // Index pairs with SetHeight as Width with Height: the chart area's width.
    int IRecordReader.Index()
    {
        return Width;
    }

    void IRecordReader.Index(int value)
    {
        Width = value;
    }

    // The y axis, after HorizontalBarView's x axis.
    CellWriter2 IRecordReader.VerticalBarView()
    {
        return GetYAxisView();
    }

    // The chart area, the next view after the two axes (PagePreview: CanvasView).
    ITextLayout IRecordReader.HeaderBandView()
    {
        return GetChartAreaView();
    }
}

internal partial class PagePreview
{
    IDocumentSession IRecordReader.Title()
    {
        return ZoomControlView();
    }

    int IRecordReader.Index()
    {
        return Width();
    }

    void IRecordReader.Index(int value)
    {
        Width(value);
    }

    // The canvas viewport (the one Width/Height size), as ChartView's chart area.
    ITextLayout IRecordReader.HeaderBandView()
    {
        return CanvasView;
    }

    ISessionHost IRecordReader.FooterBandView()
    {
        return FooterBandView;
    }

    ISessionHost IRecordReader.BodyBandView()
    {
        return BodyBandView;
    }

    bool IRecordReader.ShowGuides()
    {
        return ShowGuides;
    }

    bool IRecordReader.IsScrollable()
    {
        return IsScrollable;
    }

    bool IRecordReader.AllowZoom()
    {
        return AllowZoom;
    }

    bool IRecordReader.IsEnabled()
    {
        return IsEnabled;
    }

    ICellCollection IRecordReader.PageCollection()
    {
        return PageCollection;
    }

    string IRecordReader.StatusText()
    {
        return StatusText;
    }
}

// The output's page list (IRecordReader.PageCollection): PlotItemList on a ChartView, EntryCollection4 on a PagePreview.
internal interface ICellCollection
{
    int Count { get; }

    void Add(IRecordReader item);
}

internal partial class EntryCollection4
{
    void ICellCollection.Add(IRecordReader item)
    {
        __n5feceb66ffc86f38d952786c(item);
    }
}
