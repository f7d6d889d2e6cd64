// Alias of the renderer's base class: RendererBase (the base ParagraphLayouter names; LayoutArea casts the layout-changed handler's target to it for IsPaused) is the layouter DocumentPaginator that the built FontResolver rendering derives from.
global using RendererBase = DocumentPaginator;
