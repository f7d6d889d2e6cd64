// Type-name joins (global using aliases), each onto the compiled copy of the same class.
// ScaleTransformer: 062's copy (ScaleTransformer.cs, on its own bases ScaledColorTransform/PathTransformBase, both out) of the
// DrawingML tint step 015 GammaTransform (the same linear-light blend toward white, ctor(ScaledValue), CreateInstance); its
// callers 062 SchemeColorTable (= 015 ThemeColorPalette.CreateLighterColor) and PathFill2 (= 015 RenderNode's lighten modes).
global using ScaleTransformer = global::GammaTransform;
// ThemedShapeBase: 062's copy (ThemedShapeBase.cs, out) of the chart style base 015 ShapeStyleBase, member for member
// (ctor(context), Transform = ItemStyle, Effects = Theme, ApplyElement = ApplyColors, CreateOutline = GetPen, Render =
// CreateShape, GetFillColor/GetFillStyle/GetLineColor/GetLineStyle = GetColor/GetShade/GetAltColor/GetAltShade, PickStyle =
// PickShade); its compiled namers (062 ChartValue, ChartSeriesRenderer, MarkerRenderer, DataLabelLayout, ShapeFactory,
// BubbleSeriesRenderer) only cast the style resolver's style to it.
global using ThemedShapeBase = global::ShapeStyleBase;
// sprἙ: the page canvas 062 RenderLayer (Filter() text state, Compression() graphics state, Resources() clip path, Scale);
// its namers 062 PageContentWriter (the layer RenderObjectFactory.LayoutGlyphs(registry, matrix) makes) and GlyphRun.
global using sprἙ = global::RenderLayer;
// sprᵽ: the font factory 015 FontFactory (CreateFont(name, size, style) -> ScaledFont) 062 GlyphRun and LayoutGeometry cast
// their font provider to; sprḆ: GlyphRun's font provider argument, the document font cache 062 RenderObjectFactory passes
// (FontRegistry = PdfFontCache, itself a FontFactory).
global using sprᵽ = global::FontFactory;
global using sprḆ = global::PdfFontCache;
// sprṥ: 062 EncryptedPayloadHeader's shrouded-key decryptor, made with the same arguments as PfxCertificateReader's PbeCipher.
global using sprṥ = global::PbeCipher;
// SignerText: the signing-options text 062 SignatureUtilities.SignedData.Sign passes through; the 015 copy of that class
// (SignatureStructures.2.cs) names the same parameter TextHolder (015 TextHolder.cs, a string holder).
global using SignerText = global::TextHolder;
// ShapeStyle2: 062's copy (ShapeStyle2.cs, out) of the image attribute layer 015 Layer2, member for member (Opacity/IsOpacityValid/
// ResetOpacity, the colour maps Items = Elements (BlendLayer = NodePair), the colour matrix Transform = Target, AppendTransform =
// MergeTarget, the colour key Brush = Handler); its compiled namers (062 ImageExporter.Image, PdfPolyGonStyledPen, iGhgsUtr).
global using ShapeStyle2 = global::Layer2;
// SegmentRing: 062's copy (SegmentRing.cs, out) of the DrawingML list style 015 NodeChain: nine paragraph levels (ParagraphSettings,
// Indent = level) over a default one, each bound to the one before; GetSlot = GetNode, Slot0..Slot8 = Head..NinthNode, Sentinel;
// its compiled namers (062 RecordRegistry, RunProperties, iGhgsUtr ShapeContainer2, ChartLabelsReader).
global using SegmentRing = global::NodeChain;
