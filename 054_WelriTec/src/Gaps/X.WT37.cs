// Names the other renderings give the layout data of a node and its four-side spacing (WT37 S21): one class each, joined by alias.
global using BoxSpacing = LayoutContainer2;
global using LayoutInfo = LayoutContainer2;
global using CellBorderState = LayoutContainer2;
global using ChildrenLayoutConfig = LayoutContainer2;
global using ChildContainer = LayoutContainer2;
global using FrameSpacing = BorderSpacing;
global using FrameMargins = BorderSpacing;
// The layout widget (layout data, drawing) and the piece a widget splits into (Split, Measure): BlockLayout in
// TextSegment.2/DocumentLayoutHelper, ElementLayoutItem in FloatingLayoutChecker (PictureLayouter's ElementLayout is taken by a built class).
global using ILayoutWidget = LayoutElement2;
global using BlockLayout = ISplittable;
global using ElementLayoutItem = ISplittable;
