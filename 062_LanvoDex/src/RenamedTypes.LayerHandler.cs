// Type-name joins (global using aliases).
// sprᾜ: CanvasLayer's name (new CanvasLayer(layerType) wraps new sprᾜ(layerType) as its inner FilterSettings) of the view layer's text
// state 062 TextStateLayer (ViewLayer2, FilterSettings; ctor(LayerType); the only class holding the text-state fields).
global using sprᾜ = global::TextStateLayer;
// LayerHandler, LayerProcessor, spr᷵: the names ILayerRegistry (Register(LayerHandler), Resolve(Type)), its implementer LayerRegistry
// (LanvoDex.Asp.35.cs: Register(LayerProcessor), a Hashtable keyed by the entry's type) and PageContentWriter (registry.Register((spr᷵)
// new PageCoordinate(w, h)); RenderLayer reads it back with (PageCoordinate)registry.Resolve(typeof(PageCoordinate))) give the registry's
// entry type: the marker interface PageCoordinate implements, 062 IPositionValue.
global using LayerHandler = global::IPositionValue;
global using LayerProcessor = global::IPositionValue;
global using spr᷵ = global::IPositionValue;
// spr᷐, spr᳨: 062's chart names (DataLabel GetText/SetText and GetTextProperties, ChartModel Format, ChartValue.CreateElement) of the
// data label's Tx and TxPr slots, which 015 DataLabelAccessor (the same data label over the same attribute store DataLabelDefaults) types
// SeriesTextSource (made by TextLayoutHelper.CreateTextContainer) and ChartDocument2 (new ChartDocument2() when unset).
global using spr᷐ = global::SeriesTextSource;
global using spr᳨ = global::ChartDocument2;
// AttributeOwner, StreamContainer, ContentOwner: the names OwnerMap (its Owner, whose Stream is the parent bag it falls back to),
// AttributeBag (Instance()/Owner(owner)) and ContentItem (its base; it exposes Stream) give the holder of a parent attribute bag:
// 062 Interfaces.cs IAttributeOwner (AttributeBag Stream { get; }).
global using AttributeOwner = global::IAttributeOwner;
global using StreamContainer = global::IAttributeOwner;
global using ContentOwner = global::IAttributeOwner;
// sprᴛ: the same holder in 062 RunProperties (DefaultSource; ResolvedPropertySource : sprᴛ exposes Stream and is set as properties.Owner).
global using sprᴛ = global::IAttributeOwner;
// sprḿ: 062's name (CropMargins.CropImage: new sprḿ(bytes), its size and a cropped copy; GraphicsContext(sprḿ image): image.GetBitmap();
// ImageExporter passes a RasterImage) of the raster image 015 RasterImage (ctor(byte[]), Width/Height, Crop(Rectangle), GetBitmap()).
global using sprḿ = global::RasterImage;
// IEffectRenderer, RenderAction: the names EffectRendererBase (its base list; Order) and ImageRenderer (the effect it applies to an image
// or a shape: Apply(exporter, format, mapper), ApplyTo(shape, mapper)) give the DrawingML effect 062 Interfaces.cs IDmlEffect, which
// EffectRendererBase's subclass GrayscaleEffect implements by that name; IColorTransform, BrushSource: their name of the colour mapper the
// effect is applied with, IDmlEffect's IColorMapper.
global using IEffectRenderer = global::IDmlEffect;
global using RenderAction = global::IDmlEffect;
global using IColorTransform = global::IColorMapper;
global using BrushSource = global::IColorMapper;
// ShapeElement: the name ChildElement (Visit(ShapeElement): its Options().Brush and Style() solid brushes; ImageRenderer overrides it as
// Visit(PathShape)) and ShapeFactory ((ShapeElement)path of a PathShape) give the path geometry 015 PathGeometry2 (= ShapePath/PathShape).
global using ShapeElement = global::PathGeometry2;
// sprὊ: GlyphRun's name (ToDrawingFontStyle(face style), ToColor(stroke/fill paint, opacity)) of the view layer's static converter
// 062 RenderConverter (ToDrawingFontStyle(FontStyle), ToColor(IByteProperty, double)).
global using sprὊ = global::RenderConverter;
// GuidHasher: 024 GuidFactory's name (new GuidHasher().ComputeHash(bytes, index, count), its 16 bytes made into a Guid: the name-based
// id CropMargins.ComputeHash keys cropped images by) of the framework's MD5 hash, the one 16-byte digest.
global using GuidHasher = System.Security.Cryptography.MD5CryptoServiceProvider;
// sprᷯ: 062's name (BubbleSeriesRenderer(sprᷯ chartGroup) and its casts (sprᷯ)group into DataLabelLayout/ChartPlotter's ChartGroup
// slots; ChartModel.2's owning group, SetAttributes(group), as 015's copy DataPoint.SetSeries(DmlChartBase) that DmlChartBase.AddSeries
// calls) of the chart group base 015 DmlChartBase (= ChartGroup).
global using sprᷯ = global::DmlChartBase;
// sprᴘ: 062 ChartModel.2's series slot (Legend()/SetLegend, the field before its spr᷐ = SeriesTextSource) that 015's copy of the series
// DataPoint holds in the same place as TrendlineFormat (GetPlotLayout/SetPlotLayout, before its SeriesTextSource): 015 TrendlineFormat.
global using sprᴘ = global::TrendlineFormat;
// EmfReader: 062 GdiBrushObject's name (ReadBrushRecord32/ReadDibPatternBrush/ReadDibPatternBrushWithColors: ReadInt32/ReadUInt32,
// ReadRgbColor, BaseStream) of the EMF record reader that its caller 015 MetafilePlayer hands it (its MetafileReader, an alias of
// 062 MetafileBinaryReader, RenamedTypes).
global using EmfReader = global::MetafileBinaryReader;
// Layer: 015 RasterImage's name (ApplyEffect, ApplyLayer, CreateImageAttributes, its grayscale/tone layers) of the image attribute
// layer 015 Layer2; 015 Layer.cs, the same class under older member names, is out (LanvoDex.Graphics.props).
global using Layer = global::Layer2;
// sprᬻ: 062 CffDictReader.ReadOperator's name (CharStringReader.cs: thrown with a message for an operator byte above 31) of the
// CFF format error its 024 copy CffDictOperandParser.GetOperatorName throws at the same check: 024 CffFormatException.
global using sprᬻ = global::CffFormatException;
