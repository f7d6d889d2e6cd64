// Written from its callers: IDocumentReader, the display-unit label of a value axis that the chart-to-image
// renderer (EntryIndexer.WriteRichTextRuns WriteCellContent, EntryIndexer.Nodes) fills through the axis' PageBreaks() (CellWriter2).
// TextFormat (ChartLayout, ChartView side) and CellRenderer (LogarithmicAxis, PagePreview side) hold the members under
// their own names, forwarded explicitly (as for IRecordReader): Render/MeasureSize draw the label when Status != 0 and
// IsOpen, at the rotation PageNumber, aligned Primary (horizontal) and SecondaryMode (vertical).

internal interface IDocumentReader
{
    ITextLayout Layout();

    void Position(PatternKind value);

    void Status(PatternKind value);

    void Rotation(int value);

    void Text(string value);

    void SetPosition(ErrorCode5 value);

    void SetVisible(bool value);
}

internal partial class TextFormat
{
    ITextLayout IDocumentReader.Layout()
    {
        return Container();
    }

    // The horizontal alignment.
    void IDocumentReader.Position(PatternKind value)
    {
        Border(value);
    }

    // The vertical alignment.
    void IDocumentReader.Status(PatternKind value)
    {
        Fill(value);
    }

    void IDocumentReader.Rotation(int value)
    {
        Index(value);
    }

    // The display unit.
    void IDocumentReader.SetPosition(ErrorCode5 value)
    {
        Style(value);
    }

    void IDocumentReader.SetVisible(bool value)
    {
        IsOpen(value);
    }
}

internal partial class CellRenderer
{
    ITextLayout IDocumentReader.Layout()
    {
        return Layout;
    }

    void IDocumentReader.Position(PatternKind value)
    {
        PrimaryMode = value;
    }

    void IDocumentReader.Status(PatternKind value)
    {
        SecondaryMode = value;
    }

    void IDocumentReader.Rotation(int value)
    {
        PageNumber = value;
    }

    void IDocumentReader.Text(string value)
    {
        SheetName = value;
    }

    void IDocumentReader.SetPosition(ErrorCode5 value)
    {
        RenderState = value;
    }

    void IDocumentReader.SetVisible(bool value)
    {
        IsOpen = value;
    }
}
