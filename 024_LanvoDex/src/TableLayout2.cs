/// <summary>
/// Builds the text and cell styles for a chart's table from a render context. The primary style is
/// the chart options' Values object, or a new one when the options are null. Its base is set to
/// size 1000 with the theme's MinorAscii font, or a fallback name when that font is unavailable,
/// and a fill from series row 0, to which series filter 0 is added when present. The secondary
/// style inherits from the primary, is bold and scales the whole size by 1.2, so 1000 becomes 1200.
/// HasFullWidth reports whether the primary size is exactly 1000.
/// </summary>
internal class TableLayout2
{
	private const int FullSize = 1000;

	private readonly TextProperties primary;

	private readonly TextProperties secondary;

	private readonly CellStyle headerStyle;

	private readonly CellStyle centerStyle;

	internal TableLayout2(RenderContext3 context)
	{
		primary = CreatePrimary(context.Element().Options(), context);
		secondary = new TextProperties();
		secondary.SetBase(primary);
		secondary.SetSize(new Percentage2((int)((double)primary.Size().Whole() * 1.2)));
		secondary.SetBold(true);
		headerStyle = new CellStyle();
		centerStyle = new CellStyle();
		centerStyle.SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Center);
	}

	internal bool HasFullWidth()
	{
		return Primary().Size().Whole() == 1000;
	}

	internal TextProperties Primary()
	{
		return primary;
	}

	internal TextProperties Secondary()
	{
		return secondary;
	}

	internal CellStyle HeaderStyle()
	{
		return headerStyle;
	}

	internal CellStyle CenterStyle()
	{
		return centerStyle;
	}

	private static TextProperties CreatePrimary(ChartOptions options, RenderContext3 context)
	{
		TextProperties properties = new TextProperties();
		properties.SetSize(new Percentage2(1000));
		properties.SetFormat(new FormatSettings());
		properties.Format().SetFontName(context.Document().Theme().GetFontName(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeFont.MinorAscii));
		if (!FontHelper.IsAvailable(properties.Format().FontName()))
		{
			properties.Format().SetFontName(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
		properties.SetFill(CreateFill(context));
		TextProperties result;
		if (options == null)
		{
			result = new TextProperties();
		}
		else
		{
			result = options.Values;
		}
		result.SetBase(properties);
		return result;
	}

	private static BaseBrush CreateFill(RenderContext3 context)
	{
		CellRow row = context.Chart().Series().GetRow(0);
		IFilter filter = context.Chart().Series().GetFilter(0);
		if (filter != null)
		{
			row.Filters().Add(filter);
		}
		return new ContainerFill(row);
	}
}
