/// <summary>
/// Element0 to Element16 run 0 to 16 without gaps; the callers' names after them alias an ElementN
/// or take fresh values from 17 up. default(ChartElementType) is Element0.
/// </summary>
internal enum ChartElementType
{
    Element0 = 0,
    Element1 = 1,
    Element2 = 2,
    Element3 = 3,
    Element4 = 4,
    Element5 = 5,
    Element6 = 6,
    Element7 = 7,
    Element8 = 8,
    Element9 = 9,
    Element10 = 10,
    Element11 = 11,
    Element12 = 12,
    Element13 = 13,
    Element14 = 14,
    Element15 = 15,
    Element16 = 16,
    // RecordXmlWriter tests by number the kinds whose targets it casts: 5 a TabState (Tab), 8 a CellEntry (Cell)
    Tab = Element5,
    Cell = Element8,
    // ChartItem's switches name all 17 kinds in ascending order (Tab 5th and Cell 8th from 0, as above; ControlHost makes
    // its item with Element10, the Control case; ChartOptions with 12 to 15, the four label cases), so each name is the
    // number of its place
    Format = Element0,
    Line = Element1,
    SecondLine = Element2,
    Node = Element3,
    Shape = Element4,
    ElementRecord = Element6,
    NestedRecord = Element7,
    WorkbookPart = Element9,
    Control = Element10,
    View = Element11,
    SecondaryLabel = Element12,
    TertiaryLabel = Element13,
    PrimaryLabel = Element14,
    TitleLabel = Element15,
    CellNote = Element16,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Auto = 17,
    Border = 18,
    CellChange = 19,
    CellChangeCopy = 20,
    CellDependency = 21,
    Reflection = 29,
    Shadow = 32,
    SoftEdge = 34,
    TextArea = 36
}
