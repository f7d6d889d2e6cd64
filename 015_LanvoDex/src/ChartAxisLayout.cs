/// <summary>
/// Builds the text run formatting for chart axis labels. The primary set has font size 1000, the
/// theme's minor Latin font and a fill taken from shape style color 0. The secondary set is copied
/// from the primary, scaled by 1.2 and made bold. Both sets are built once in the constructor and
/// handed out by reference.
/// </summary>
internal class ChartAxisLayout
{
	private const int DefaultFontSize = 1000;

	private readonly RunProperties primaryProperties;

	private readonly RunProperties secondaryProperties;

	internal ChartAxisLayout(ChartRenderContext context)
	{
		primaryProperties = CreateDefaultProperties(context.Document().ChartDocument(), context);
		secondaryProperties = new RunProperties();
		secondaryProperties.CopyFrom(primaryProperties);
		// Worked example: 1000 × 1.2 = 1200.0, which casts to the int 1200. The cast truncates, so
		// a product with a fraction loses it.
		secondaryProperties.FontSize(new Percentage2((int)((double)primaryProperties.FontSize().Value() * 1.2)));
		secondaryProperties.Bold(true);
	}

	internal bool IsMaxWidth()
	{
		// True while the primary size still equals the 1000 set in CreateDefaultProperties.
		// PrimaryAxis hands out the live object, so a caller that changes its size makes this
		// false.
		return PrimaryAxis().FontSize().Value() == DefaultFontSize;
	}

	internal RunProperties PrimaryAxis()
	{
		return primaryProperties;
	}

	internal RunProperties SecondaryAxis()
	{
		return secondaryProperties;
	}

	private static RunProperties CreateDefaultProperties(ChartDocument2 chartDocument, ChartRenderContext context)
	{
		int value = 12;
		RunProperties defaults = new RunProperties();
		defaults.FontSize(new Percentage2(DefaultFontSize));
		defaults.LatinFont(new LayoutDefaults());
		defaults.LatinFont().PrimaryLabel(context.DataSource().FontScheme().GetFont(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeFont.MinorAscii));
		// A fixed fallback font name is used when the theme's minor font fails IsNonEmpty.
		if (!DataUtilities.IsNonEmpty(defaults.LatinFont().PrimaryLabel()))
		{
			defaults.LatinFont().PrimaryLabel(LanvoDex.Actions.PdfNamedAction.DecryptString("", value));
		}
		defaults.Fill(CreateDefaultFill(context));
		RunProperties result;
		if (chartDocument != null)
		{
			result = chartDocument.Metadata();
		}
		else
		{
			result = new RunProperties();
		}
		result.CopyFrom(defaults);
		return result;
	}

	private static EffectBase CreateDefaultFill(ChartRenderContext context)
	{
		IColorScheme colors = context.StyleResolver().ShapeStyle().GetColor(0);
		ColorModifier shade = context.StyleResolver().ShapeStyle().GetShade(0);
		if (shade != null)
		{
			// When the style has a shade, it is added to the color's item list before wrapping, so
			// the fill carries that modifier.
			colors.GetItems().Add(shade);
		}
		return new ReferenceNode(colors);
	}
}
