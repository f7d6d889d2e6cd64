// The colour rule the FontResolver rendering picks automatic colours by (read by FontResolver.FillCellTexture and FontResolver.GetRangeMetrics; twins ParagraphLayouter Measurer, spr᪺ XtraSpaceResolver).
internal partial class FontResolver
{
	private BackgroundPainter colorRules = new BackgroundPainter();
}
