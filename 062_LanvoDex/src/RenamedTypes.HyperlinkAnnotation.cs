// Names under which the 024 files use a class the build holds under another name.
// HyperlinkAnnotation: the 024 name (062 PageTextNode Annotation/SetAnnotation; 024 EmfPlusPlayer, ContentRenderer, PdfShapeWriter) of the
// page-model hyperlink 015 PsHyperlink: the same fields (bounds, jump flag, destination, hyperlink and jump type, page number) and the same three
// constructors (area + target, area + jump type, area + page); 024 HyperlinkAnnotation.2.cs is out (LanvoDex.Graphics.props).
global using HyperlinkAnnotation = global::PsHyperlink;
// ImageLoader: the players' name (062 GdiBrushObject ReadEmfRecord(reader, count), ReadEmfRecordWithPayload(reader, header, bits), AssembleFile(header,
// colours, reader, size); 015 MetafileBrush) of the static image file helper 062 ImageFormatHelper, which holds those members; 024 ImageLoader.cs
// (an HTML image source loader: data URI, file or web download, CreateImageData) is another class under the name that no compiled file calls (out).
global using ImageLoader = global::ImageFormatHelper;
// LineFormat: the 024 name (062 InternalInterfaces.2 IThemeResolver.GetEffectStyle, the theme's line style) of the DrawingML outline 015 OutlineStyle2
// (fill, width, compound type, cap, pen alignment, tail end (DashPattern, 024 DashStyle), head end (ArrowStyle, 024 HeadTail); Clone; the pen it
// creates); 024 LineFormat.cs and its line-end classes CloneableNode.cs (015 PlainElement) and LineEndStyleBase.cs (062 LineEndStyle2) and its
// no-fill EmptyBrush.cs are out (LanvoDex.Graphics.props).
global using LineFormat = global::OutlineStyle2;
// FillStyle: 015's name (ChartSheet.Primary, ShapeStyleBase.CreateSheet) of the DrawingML shape style's first reference, the line reference
// 062 LevelResourceHolder (style-matrix index and colour; 062 ShapeStyle holds it in the same first slot, before fill, font and effect references,
// as ChartSheet holds FillStyle before SpanNode, FontReference and IndexedResolver); 024 FillStyle.cs (a chart element with a paint list on
// ChartElementBase/ChartHost, held nowhere) is another class under the name that no compiled file uses (out, LanvoDex.Graphics.props).
global using FillStyle = global::LevelResourceHolder;
