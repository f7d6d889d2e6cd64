// Names the other renderings give the layout data of a node and its four-side spacing: one class each, joined by alias.
global using BoxSpacing = LayoutContainer2;
global using LayoutInfo = LayoutContainer2;
// CellBorderState (CellLayout.2's base; the row and cell data ParagraphLayouter.14/.24/.36, LayoutBlock.MoveChildren and
// ITextToImageConverter read) is the table-item layout data 055 CellLayoutInfo (direction constructor, row index,
// cell vertical alignment), itself over the layout data.
global using CellBorderState = CellLayoutInfo;
global using ChildrenLayoutConfig = LayoutContainer2;
global using ChildContainer = LayoutContainer2;
// The plain layout data CreateLayoutInfo makes for shapes and XML items (ShapeItem, XmlParagraphItem2: ChildLayoutBase) and
// for the move-range marks (MoveFrom/MoveToRangeStart/End: LayoutProperties).
global using ChildLayoutBase = LayoutContainer2;
global using LayoutProperties = LayoutContainer2;
global using FrameSpacing = BorderSpacing;
global using FrameMargins = BorderSpacing;
// The layout widget (layout data, drawing) and the piece a widget splits into (Split, Measure): BlockLayout in
// TextSegment.2/DocumentLayoutHelper, ElementLayoutItem in FloatingLayoutChecker (PictureLayouter's ElementLayout is taken by a built class).
global using ILayoutWidget = LayoutElement2;
global using BlockLayout = ISplittable;
global using ElementLayoutItem = ISplittable;
