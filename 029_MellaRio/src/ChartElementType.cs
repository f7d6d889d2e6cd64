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
    // the creators' names, by the switch kind that reads their target: WorkbookPartHost's one item (its FillPart/FontPart);
    // NodeState's one item (its sorter); CellEntry's DependencyHandler (the Cell case: SheetXmlWriter.WriteNode refreshes it,
    // RecordXmlWriter's kind-8 test) and ChangeHandler (the other CellEntry kind, under both its creators' names);
    // ChartElementFormat's EffectReflection/EffectSoftEdge (WorksheetXmlReader2.ReadElement reads them with LineOrCreate/SecondLine)
    Border = Element9,
    TextArea = Element3,
    CellDependency = Element8,
    CellChange = Element16,
    CellChangeCopy = Element16,
    Reflection = Element1,
    SoftEdge = Element2,
    // names no switch kind fixes, fresh values after the placeholders: Auto (CellFormulaSettings, an ElementRecord: 6 or 7)
    // and Shadow (ChartElementFormat's own item, the Format case, but also ShapeStyle7's, the Shape case)
    Auto = 17,
    Shadow = 32
}
