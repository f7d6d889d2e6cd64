// Names under which the 024 files use a class the build holds under another name (session 19 LX3).
// HyperlinkAnnotation: the 024 name (Gaps/C PageTextNode Annotation/SetAnnotation; 024 EmfPlusPlayer, ContentRenderer, PdfShapeWriter) of the
// page-model hyperlink 015 PsHyperlink: the same fields (bounds, jump flag, destination, hyperlink and jump type, page number) and the same three
// constructors (area + target, area + jump type, area + page); 024 HyperlinkAnnotation.2.cs is out (LanvoDex.D.props).
global using HyperlinkAnnotation = global::PsHyperlink;
// ImageLoader: the players' name (062 GdiBrushObject ReadEmfRecord(reader, count), ReadEmfRecordWithPayload(reader, header, bits), AssembleFile(header,
// colours, reader, size); 015 MetafileBrush) of the static image file helper 062 ImageFormatHelper, which holds those members; 024 ImageLoader.cs
// (an HTML image source loader: data URI, file or web download, CreateImageData) is another class under the name that no compiled file calls (out).
global using ImageLoader = global::ImageFormatHelper;
