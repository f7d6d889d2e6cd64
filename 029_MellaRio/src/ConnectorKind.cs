internal enum ConnectorKind : int
{
    /// <summary>
    /// Kind0 to Kind6 are the codes 0 to 6; the callers' names after them alias a KindN or take fresh
    /// values from 7 up.
    /// </summary>
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Kind0,
    Value1 = Kind1,
    Value2 = Kind2,
    Value3 = Kind3,
    Value4 = Kind4,
    Value5 = Kind5,
    Value6 = Kind6,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    // The names StyleFormat's makers pass are the kinds its switches read (ChartItem's switches name the same 17
    // kinds in the same order): ChartFormat's gradient/texture/pattern/picture are its 12-15 (ChartOptions.cs:224-239 makes its
    // four items with 12-15), CellProperties' three lists its three kinds (ChartElementFormat's Format/Reflection/SoftEdge items),
    // SheetCell's ShapeProperties/EventBinding its CellFont/SheetCell (CellEntry's ChangeHandler 16 / DependencyHandler 8)
    Absolute = 7,
    Annotation = 8,
    Blank = 9,
    Book = 10,
    Cell = 11,
    CellFont = 12,
    CellLine = 13,
    CellOutline = 14,
    ChartBorder = 15,
    ChartFill = 16,
    ChartGlow = 17,
    ChartShadow = 18,
    Column = SheetCell,
    Connector3 = 20,
    Cursor = 21,
    dropoutvalue = 22,
    frozenvalue = 23,
    Gap = 24,
    Gradient = ChartShadow,
    intervenevalue = 26,
    Layer = 27,
    None = 28,
    Pattern = ChartBorder,
    Picture = ChartFill,
    Primary = Cell,
    Region = 32,
    Row = CellFont,
    Secondary = CellLine,
    Shape = 35,
    SheetCell = 36,
    Span = 37,
    Style = 38,
    StyleCopy = 39,
    Tertiary = CellOutline,
    Texture = ChartGlow,
    Zero = 42
}
