/*
 * Builds the text formatting a chart uses and holds it in one object. The constructor builds a
 * primary ChartDataSource from a default value of 1000, the theme's minor ASCII font and an action
 * block taken from the context. It then derives a secondary source from the primary, with that
 * value scaled by 1.2, and creates two paragraph contexts, one centered. Nothing is rebuilt later;
 * the accessors return these same instances.
 */
using LanvoDex.Actions;

internal class ChartTextSettings
{
	private const int DefaultFontSize = 1000;

	private readonly ChartDataSource primary;

	private readonly ChartDataSource secondary;

	private readonly DocumentContext6 primaryParagraph;

	private readonly DocumentContext6 centeredParagraph;

	internal ChartTextSettings(ChartContext3 context)
	{
		this.primary = ChartTextSettings.CreatePrimary(context.ahmi().ovj(), context);
		this.secondary = new ChartDataSource();
		this.secondary.ahht(this.primary);
		// If aqjm reports 1000, this gives (int)1200.0 = 1200; the cast truncates any fraction.
		this.secondary.ahht(new spr10724((int)(this.primary.ahht().aqjm() * 1.2)));
		this.secondary.ahhr(true);
		this.primaryParagraph = new DocumentContext6();
		this.centeredParagraph = new DocumentContext6();
		this.centeredParagraph.akyq(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Center);
	}

	internal bool IsUnlimited()
	{
		// True only while aqjm on the primary still equals the 1000 that CreatePrimary passes in.
		return this.Primary().ahht().aqjm() == DefaultFontSize;
	}

	internal ChartDataSource Primary()
	{
		return this.primary;
	}

	internal ChartDataSource Secondary()
	{
		return this.secondary;
	}

	internal DocumentContext6 PrimaryParagraph()
	{
		return this.primaryParagraph;
	}

	internal DocumentContext6 CenteredParagraph()
	{
		return this.centeredParagraph;
	}

	private static ChartDataSource CreatePrimary(ChartDataContainer container, ChartContext3 context)
	{
		ChartDataSource format = new ChartDataSource();
		format.ahht(new spr10724(DefaultFontSize));
		format.ahht(new DefaultCharFormat());
		format.ahin().lxd(context.ahmf().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeFont.MinorAscii));
		// If Guard.abpq rejects the font that the theme lookup resolved, a fallback value replaces
		// it.
		if (!Guard.abpq(format.ahin().lxd()))
		{
			format.ahin().lxd(PdfNamedAction.b("", 1));
		}
		format.ahht(ChartTextSettings.CreateBlock(context));
		// A null container gets a fresh source, so the built format is always attached to some
		// result.
		ChartDataSource result = (container != null) ? container.DataSource() : new ChartDataSource();
		result.ahht(format);
		return result;
	}

	private static ChartBlock CreateBlock(ChartContext3 context)
	{
		ActionNode action = context.ahme().oww().__nef2d127de37b942baad06145(0);
		INodeCollection nodes = context.ahme().oww().jgw(0);
		// The action at index 0 is wrapped whether or not any nodes exist; nodes are only added
		// when non-null.
		if (nodes != null)
		{
			action.__n6b86b273ff34fce19d6b804e().Add(nodes);
		}
		return new AnnotationActionWrapper(action);
	}
}
