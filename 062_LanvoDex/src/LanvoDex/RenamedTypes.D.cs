// Slice D type-name joins (global using aliases).
// MetafileReader: the 015/024 name of the binary metafile record reader (BinaryReader) that 062 names MetafileBinaryReader.
global using MetafileReader = global::MetafileBinaryReader;
// DocumentContext3: the 024 name of the page content renderer interface (024 GraphicsRenderer : IDisposable, DocumentContext3; ImageDecoder((DocumentContext3)renderer, ...)) that 062 names IContentRenderer (PageContentRenderer : IDisposable, IContentRenderer; ImageDecoder(IContentRenderer, PdfObject)).
global using DocumentContext3 = global::IContentRenderer;
// IContentElementList: the 024 name of the parsed content operations list (024 ContentParser.Parse(), DocumentContext.Layers(): Count(), Clear(), enumerated) that 062 names OperationCollection (ContentStreamParser.Parse(), PageContentRenderer.contentElements).
global using IContentElementList = global::OperationCollection;
// GdiApi: the 024 GDI renderer's name for the gdi32 calls (SaveDC/RestoreDC, Set/GetMapMode, SetGraphicsMode, SelectObject, ArcTo...) that Gaps/D/GdiNative stands in for.
global using GdiApi = global::GdiNative;
// ClipState3: the 024 name of the renderer's colour and path state (GraphicsRenderer cacheStore, pushed and popped with the graphics state; PdfPageBase.GraphicObject with Set/GetStroke/FillColorSpace) that 062 names ColorState (PageContentRenderer currentState / colorStateStack).
global using ClipState3 = global::ColorState;
// PixelCanvas: the 024 image decoders' name for the RGBA pixel canvas written out as PNG (new PixelCanvas(w, h), SetPixel(x, y, r, g, b, a), GetStream(), Dispose()) that 015 names BitmapCanvas (same constructor and SetPixel overloads, ToMemoryStream, Clear).
global using PixelCanvas = global::BitmapCanvas;
