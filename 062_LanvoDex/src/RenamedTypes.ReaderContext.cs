// Type-name joins (global using aliases), each onto the compiled copy of the same interface.
// ReaderContext: 062's name (InternalInterfaces.cs, under #if) for 015 ActionContext, the document loader and theme of a
// chart/shape read (its Outline is ActionContext.Data, its Fill ActionContext.ThemeResolver).
global using ReaderContext = global::ActionContext;
// ConversionOptions: 062's name (InternalInterfaces.cs, under #if) for 024 IDocumentLoader, the same seven members in the
// same order (base uri, reset, text, bytes, xml, image, font).
global using ConversionOptions = global::IDocumentLoader;
// BrushBase: 015's name (EmfPlusRecordReader2.ReadBlendData, ShapeFill, GradientBrush2, 024 LinearGradientBrush2) for the gradient
// brush base 062 PsGradientBrush (Stops of MeasuredValue colour/position, Positions, Offsets); 015 BrushBase.cs is out.
global using BrushBase = global::PsGradientBrush;
// PsLinearGradientBrush: 015's name (EmfPlusRecordReader2, ShapeFill, FillPathBatch, PageScaler, XpsBoundsVisitor) for the linear
// gradient on that base, 024 LinearGradientBrush2 (bounds, colours, angle); 062 PsLinearGradientBrush.cs is out.
global using PsLinearGradientBrush = global::LinearGradientBrush2;
// StyleBinding: 015 ParagraphSettings.Style's name for the reader context 015 StyleContext (its twin 015 StyleBinding.2.cs holds
// the same three fields: the document loader (IResourceLoader, = IDocumentLoader), the parent theme context (ParentContext2, held
// nowhere; = IThemeResolver) and the warning receiver defaulting to the shared one; its interface IElementSource = ActionContext).
// StyleBinding.2.cs, IElementSource.cs and IResourceLoader.cs are out.
global using StyleBinding = global::StyleContext;
// GdiPlaceholderObject: 062 ObjectTable2.AddPlaceholder's name for the placeholder GDI object of the stock slots 18/19 (DC_BRUSH,
// DC_PEN), 062 CurrentObject (MfGdiObjectType.Current, which RenderContext.CreateGdiObject skips); 015 ItemRegistry.2 makes the
// same object at the same step (its DefaultRecord renamed to CurrentObject).
global using GdiPlaceholderObject = global::CurrentObject;
