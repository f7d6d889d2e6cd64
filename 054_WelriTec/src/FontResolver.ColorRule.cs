// The colour rule the FontResolver rendering picks automatic colours by (read by FontResolver.21 FillCellTexture and FontResolver.28; twins ParagraphLayouter Measurer, spr᪺ XtraSpaceResolver).
internal partial class FontResolver
{
	private BackgroundPainter colorRules = new BackgroundPainter();
}
