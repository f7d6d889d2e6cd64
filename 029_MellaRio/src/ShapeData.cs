// Written from its callers: the ElementStyle2 fill settings of a ShapeNode (as for its twins LayoutItem and ShapeStyle5) and ShapeNode's drawing-object kind.
internal partial class ElementStyle2
{
#if MELLARIO_SHAPENODE // ShapeNode is out: nothing built constructs it
    internal ElementStyle2(ShapeNode node) : this((ShapeStyle5)null)
    {
    }
#endif
}

// The drawing-object kind of a ShapeNode (ShapeNode.Kind), under the names ShapeNode.Draw and ComputeBounds switch on.
// Values: the OBJ object-type numbers of the code's own tables (ShapeKind, ErrorCode6), matched case by case with the
// twin switch in Shape.PaintWith (same order, same painters: Line = connector, Oval, TextBox = header text cell,
// Button = raised frame, Polygon = freeform/text box, Label = centred text, ListBox, GroupBox = captioned frame,
// OleObject = embedded image, Comment = arrow line).
internal enum ShapeData
{
    Group = 0,
    ArrowConnector = 1,
    GroupBox = 2,
    LabelCell = 3,
    HeaderCell = 6,
    BevelFrame = 7,
    Picture = 8,
    TextBox = 9,
    CheckBox = 11,
    RadioButton = 12,
    PlainCell = 14,
    ListGrid = 18,
    DimensionLine = 19,
    ComboBox = 20,
    EmbeddedImage = 24,
    ArrowLine = 25,
    AutoShape = 30
}
