// Type aliases: a scrambled name in the built files joined to the class it stands for.
// spr᯦: 062 ShapeStyle.ResolveFormat's and SeriesStyle.Fill's name (get_Shadow().GetCell(element), an IndexedElement cell) of the
// style entry 024 StyleEntry; 024 spr_.44.cs, a cartesian chart plane under that name (the built plane is 015 CartesianPlaneRenderer.9), is out (LanvoDex.Graphics.props).
global using spr᯦ = global::StyleEntry;
// QuadraticBezier: the one built namer, 062 PathRasterizer, adds it to a path figure (PathFigure2 = 015 PathBuilder4, whose children are
// 015 path elements) as a quadratic curve from (start, control, end): the 015 element QuadrilateralShape(start, control, end), the curve raised to
// cubic (CubicBezier3), as PathRasterizer's Polyline is 015 PointListElement. 024 QuadraticBezier.cs, a curve-math segment on CurveSegment2 (held nowhere), is out (LanvoDex.Graphics.props).
global using QuadraticBezier = global::QuadrilateralShape;
// ShapeGroup2: the page's shape group the metafile page player returns (024 EmfPagePlayer.NextItem, 024 PdfToImageConverter: player.ᜀ(size, false),
// then PageSizeItem.Add3(shapes)); its readable twin 024 PageRasterizer takes the same step as PageRenderer3.Render(size, false) -> LayoutElement2,
// PageSizeItem.Add3(element). 024 ShapeGroup2.cs, a format-writer group on FormatVisitorBase (held nowhere), is out (LanvoDex.Graphics.props).
global using ShapeGroup2 = global::LayoutElement2;
// PageTextState: the metafile playback host the converters hand the page player (024 PdfToImageConverter, EmfPagePlayer; 062 PdfDocumentBase.PageContext),
// 015 PageRecorder member for member (parent IVisitable = IResourceSource, GetWarningReporter = GetResources, the three flags in order
// IsCollecting/IsFrozen/IsHidden = IsSuppressed/IsClipped/IsTransparent, PageRects = PageRectangles, PointLabels = BuildPointTextMap, isExported = isPending);
// 024 PageTextState.cs is out (LanvoDex.Graphics.props); the 024 flag name the converters set is forwarded in PageRecorder.PageTextStateFlags.cs.
global using PageTextState = global::PageRecorder;
// ReferenceRewriter: the colour-key visitor 024 PaperImage adds to an image's visitors (new ReferenceRewriter(ColorKeyMask)) is the built
// 015 ScopedNodeRewriter step for step (ColorKeyMask = ColorRange; on an image set the range, on a shape copy the pen and swap a solid brush
// whose colour the range holds for transparent white), as 015 EmbeddedImage adds it; 024 ReferenceRewriter.cs is out (LanvoDex.Graphics.props).
global using ReferenceRewriter = global::ScopedNodeRewriter;
// EmfPagePlayer: the page metafile player the converters make (024 PdfToImageConverter, 062 PdfDocumentBase.PageContext: new EmfPagePlayer(bounds, textState),
// TryLoad(size, false), Dispose) is 015 MetafileRenderer2 (not built; its GDI record half 015 MetafilePlayer stands on types held nowhere); the built
// EMF+ half with the same ctor (MetafileImage, PageRecorder) and steps is 015 EmfCommentRecordHandler. The page metafile is recorded EMF+ dual, so
// its EMF+ records carry the page; GDI-only records after a GetDC are not played. 024 EmfPagePlayer.cs is out (LanvoDex.Graphics.props).
global using EmfPagePlayer = global::EmfCommentRecordHandler;
// ISvgImageEncoder: the image and file sink of 015 HtmlFragmentBuilder (the page SVG writer over the 015 page tree that 024 SvgConverter calls)
// is the built 024 ISvgConverter under its 015 name, member for member (Encode(data, type, name) = SaveImage, EncodeToString = Export), as
// 015 RowFlags is 024 RowFlags (Style = Owner); 015 ISvgImageEncoder.cs and RowFlags.cs stay out (LanvoDex.Layout.props).
global using ISvgImageEncoder = global::ISvgConverter;
