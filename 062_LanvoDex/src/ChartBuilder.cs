/// <summary>
/// Builds the two text run styles for chart text from the model's text properties, the theme's
/// minor font and the style fill. The constructor makes Primary first and then copies it into
/// Secondary, which is bold and 1.2 times larger.
/// </summary>
internal class ChartBuilder
{
	private const int DefaultFontSize = 1000;

	private readonly RunProperties primary;

	private readonly RunProperties secondary;

	internal ChartBuilder(ChartContext2 context)
	{
		primary = CreateRunProperties(context.Model().TextProperties, context);
		secondary = new RunProperties();
		secondary.CopyFrom(primary);
		// The scaled size is truncated to int: a primary size of 1000 gives 1200, and 1005 gives
		// 1206.
		secondary.FontSize = new Percent((int)(primary.FontSize.get_Value() * 1.2));
		secondary.Bold = true;
	}

	internal bool IsMaxSize
	{
		get
		{
			// True only when the primary size equals the 1000 set as the default in
			// CreateRunProperties.
			return Primary.FontSize.get_Value() == 1000;
		}
	}

	internal RunProperties Primary
	{
		get
		{
			return primary;
		}
	}

	internal RunProperties Secondary
	{
		get
		{
			return secondary;
		}
	}

	private static RunProperties CreateRunProperties(spr᳨ textProperties, ChartContext2 context)
	{
		RunProperties defaults = new RunProperties();
		defaults.FontSize = new Percent(1000);
		defaults.LatinFont = new DefaultChartSettings();
		defaults.LatinFont.ᜁ(context.DataSet().ᜂ().ᜀ(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeFont.MinorAscii));
		// When the theme yields a null or empty minor Latin font name, a fallback name is set
		// instead.
		if (!sprᾘ.IsNotNullOrEmpty(defaults.LatinFont.ᜀ()))
		{
			defaults.LatinFont.ᜁ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
		}
		defaults.Fill = CreateFill(context);
		RunProperties result;
		if (textProperties != null)
		{
			result = textProperties.ᜁ();
		}
		else
		{
			result = new RunProperties();
		}
		// The defaults are copied onto the model's run properties, or onto an empty set when there
		// are none.
		result.CopyFrom(defaults);
		return result;
	}

	private static sprᷧ CreateFill(ChartContext2 context)
	{
		// If the resolver returns a style entry at index 0, it is added as a child of the colour
		// hierarchy before the hierarchy is wrapped.
		IHierarchy colors = context.StyleResolver().ᜁ().ᜅ(0);
		sprḧ style = context.StyleResolver().ᜁ().ᜀ(0);
		if (style != null)
		{
			colors.Children.Add(style);
		}
		return new StyleWrapper(colors);
	}
}
