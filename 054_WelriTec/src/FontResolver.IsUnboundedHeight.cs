// Written from its caller: FontResolver.DrawDistributedText reads the render-to-images switch that the paginator's
// page loops set with SetImageMode(true) (DocumentPaginator.RenderPages/.RenderPageRange): with it on and no metafile drawing, a word's box
// is unbounded in height. Twins: DocumentPainter.12:208 `IsMeasured && !IsDirty`, whose IsMeasured DocumentLayouter.2.2:121/234
// sets at the statements where DocumentPaginator.RenderPages:289 and DocumentPaginator.RenderPageRange:71 call SetImageMode(true), and whose IsDirty is
// DocumentPaginator.IsDrawingEnabled; ParagraphLayouter.17:369 IsDirty(), spr_.5:265 cax().
internal partial class FontResolver
{
	internal bool IsUnboundedHeight()
	{
		return imageMode;
	}
}
