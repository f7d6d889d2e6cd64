// Session 19 LX5 type-name joins (global using aliases).
// sprᾜ: CanvasLayer's name (new CanvasLayer(layerType) wraps new sprᾜ(layerType) as its inner FilterSettings) of the view layer's text
// state 062 TextStateLayer (ViewLayer2, FilterSettings; ctor(LayerType); the only class holding the text-state fields).
global using sprᾜ = global::TextStateLayer;
// LayerHandler, LayerProcessor, spr᷵: the names ILayerRegistry (Register(LayerHandler), Resolve(Type)), its implementer LayerRegistry
// (LanvoDex.Asp.35.cs: Register(LayerProcessor), a Hashtable keyed by the entry's type) and PageContentWriter (registry.Register((spr᷵)
// new PageCoordinate(w, h)); RenderLayer reads it back with (PageCoordinate)registry.Resolve(typeof(PageCoordinate))) give the registry's
// entry type: the marker interface PageCoordinate implements, Gaps/J/IPositionValue.
global using LayerHandler = global::IPositionValue;
global using LayerProcessor = global::IPositionValue;
global using spr᷵ = global::IPositionValue;
// spr᷐, spr᳨: 062's chart names (DataLabel GetText/SetText and GetTextProperties, ChartModel Format, ChartValue.CreateElement) of the
// data label's Tx and TxPr slots, which 015 DataLabelAccessor (the same data label over the same attribute store DataLabelDefaults) types
// SeriesTextSource (made by TextLayoutHelper.CreateTextContainer) and ChartDocument2 (new ChartDocument2() when unset).
global using spr᷐ = global::SeriesTextSource;
global using spr᳨ = global::ChartDocument2;
