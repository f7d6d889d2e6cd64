// Alias of the owner interface of a layout block: IRenderSurface (layout data getter, drawing before and after the block's
// children) is LayoutElement2 under other member names (Parent/Indexer = GetLayoutInfo, Render = RenderBackground,
// Arrange = RenderDecorations); its declaration in InternalInterfaces.cs stands under #if WELRITEC_IRENDERSURFACE_COPY.
global using IRenderSurface = LayoutElement2;
