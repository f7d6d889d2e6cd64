// Names under which one rendering of this library uses a class another rendering holds under another name.
// ShapeFill: 062's name (Interfaces IShapeNode.Draw, ShapeScaler.Draw, ChartElement.Fill; PathFill2.CreateShadedBrush passes
// its darken/lighten step) of the path-fill shade step, the colour modifier; 015 ShapeFill.cs (a linear gradient shade) is out.
global using ShapeFill = global::ColorModifier;
// ChartElement: 062's name (ShapeScaler, PenResolver, LabelPositionFactory, the IRenderable/ImageState/texture-dispatch signatures) of the
// element a chart shape is styled and painted for (owner, theme, fill shade, bounds, rotation/offsets, path, style sheet): member for member
// 015 ChartElementLayout (Fill = Cache, Layout = Format, Margin = OffsetX), the one the built renderers get; 062 ChartElement.cs is out.
global using ChartElement = global::ChartElementLayout;
// EmptyShapeFill: 062's name (RunPropertyDefaults' default run fill) of the fill that paints nothing and gives the zero colour: 015 EmptyStyle.
global using EmptyShapeFill = global::EmptyStyle;
// ShapeContainer2: 062's name (RunProperties.AddFontResolver, IAttributeSource, ShapeContainer, ChartSeriesCollection, MetafileObjectSet) of
// the text-body paragraph holder (children, paragraph settings, run properties, owner; bound to its container's list style) = 015 ChartSection
// (TextFrame = Properties, PictureFrame = Layout, Placement = Owner, ApplyPlacement = Attach); the 062 copy in iGhgsUtr.cs is under #if.
global using ShapeContainer2 = global::ChartSection;
// RecordRegistry: 062's name (LayoutOptions2.Surface, TextBoxLayout, MetafileObjectSet) of the text body (paragraphs, body properties, list
// style) = 015 ElementContainer (Records/Handles/Brushes/AddRecord = GetElements/GetFactory/GetCache/AddElement); 062 RecordRegistry.cs is out.
global using RecordRegistry = global::ElementContainer;
