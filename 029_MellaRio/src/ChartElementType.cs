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
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Auto = 17,
    Border = 18,
    CellChange = 19,
    CellChangeCopy = 20,
    CellDependency = 21,
    CellNote = 22,
    Control = 23,
    ElementRecord = 24,
    Line = 25,
    NestedRecord = 26,
    Node = 27,
    PrimaryLabel = 28,
    Reflection = 29,
    SecondaryLabel = 30,
    SecondLine = 31,
    Shadow = 32,
    Shape = 33,
    SoftEdge = 34,
    TertiaryLabel = 35,
    TextArea = 36,
    TitleLabel = 37,
    View = 38,
    WorkbookPart = 39,
    // ChartItem casts a ChartElementFormat target under it (its fill and border); fresh, like the names above
    Format = 40
}
