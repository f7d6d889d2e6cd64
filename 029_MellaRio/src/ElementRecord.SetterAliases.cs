// Other names under which the callers (line/fill readers, chart and shape formats) call the setters of ElementRecord:
// aoko is the SetCellType family, aokx the SetCellText family and aole the SetCellFlag family (ColorParser's arrow-head reader pairs them as head
// and tail exactly as ElementRecord.cs does); each forwards to the member of ElementRecord.cs that does the work.
internal partial class ElementRecord
{
    internal void aoko(object value) => SetCellType(value);

    internal void aoko(DashStyle2 value) => SetCellType(value);

    internal void aoko(ChartMarkerKind value) => SetCellType(value);

    internal void aoko(ColorValue value) => SetCellType(value);

    internal void aoko(AnchorCode value) => SetCellType(value);

    internal void aoko(Alignment9 value) => SetCellType(value);

    internal void aoko(SummaryType value) => SetCellType(value);

    internal void aoko(ZoomLevel2 value) => SetCellType(value);

    internal void aoko(System.Drawing.Color value) => SetCellType(value);

    internal void aoko(BorderSide2 value) => SetCellType(value);

    internal void aoko(SortOrder3 value) => SetCellType(value);

    internal void aoko(FillPatternMode value) => SetCellType(value);

    internal void aoko(ElementRecord source) => SetCellType(source);

    internal void aokx(Alignment9 value) => SetCellText(value);

    internal void aokx(SummaryType value) => SetCellText(value);

    internal void aokx(ZoomLevel2 value) => SetCellText(value);

    internal void aokx(System.Drawing.Color value) => SetCellText(value);

    internal void aokx(BorderSide2 value) => SetCellText(value);

    internal void aole(bool value) => SetCellFlag(value);

    internal void aole(double value) => SetCellFlag(value);

    // The fill mode and the line style (the only getters of those types).
    internal FillPatternMode aoll() => GetFillMode();

    internal BorderSide2 aoli() => GetLineStyle();
}
