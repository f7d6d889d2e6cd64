// Alias of the owner interface of a layout block: IIndexable (layout data getter Indexer()) is LayoutElement2 under another
// member name (Indexer = GetLayoutInfo, Draw = RenderBackground); its own declaration (src/IIndexable.cs) is out of the build.
global using IIndexable = LayoutElement2;
