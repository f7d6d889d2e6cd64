/*
 * Builds two chained text formats for chart text from the render context. The base format applies
 * any given text properties over a fallback of font size 1000, the theme's minor Latin font and
 * the default series fill. The derived format attaches to the base, is bold, and has 1.2 times the
 * base size. Both are built once in the constructor and then only read through their accessors.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class TextStyleSettings
{
	private const int DefaultFontSize = 1000;

	private readonly ChartDocument baseFormat;

	private readonly ChartDocument derivedFormat;

	internal TextStyleSettings(ChartRenderContext context)
	{
		baseFormat = CreateBaseFormat(context.TextSettings().TextProperties(), context);
		derivedFormat = new ChartDocument();
		derivedFormat.Attach(baseFormat);
		// The product is truncated to an int: a base of 1000 gives 1200, and 1001 gives 1201.
		derivedFormat.SetFontSize(new FontSize2((int)(baseFormat.FontSize().Value() * 1.2)));
		derivedFormat.SetBold(true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasDefaultSize()
	{
		// True only when the resolved base size is exactly 1000, which is also the fallback set in
		// CreateBaseFormat.
		return BaseFormat().FontSize().Value() == 1000;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartDocument BaseFormat()
	{
		return baseFormat;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartDocument DerivedFormat()
	{
		return derivedFormat;
	}

	private static ChartDocument CreateBaseFormat(TextProperties textProperties, ChartRenderContext context)
	{
		ChartDocument format = new ChartDocument();
		format.SetFontSize(new FontSize2(1000));
		format.Attach(new NullRecordPlayer());
		format.Font().SetName(context.Theme().FontScheme().GetFont(ThemeFont.MinorAscii));
		// If the theme yields no usable font name, a fixed fallback name is set instead.
		if (!CommonHelpers.IsNotEmpty(format.Font().Name()))
		{
			format.Font().SetName(PdfNamedAction.b("", 1));
		}
		format.Attach(CreateFillNode(context));
		// Explicit text properties, when present, sit in front of the fallback format; with none,
		// an empty format takes their place, so every value comes from the fallback.
		ChartDocument result = ((textProperties != null) ? textProperties.ToFormat() : new ChartDocument());
		result.Attach(format);
		return result;
	}

	private static ChartNode CreateFillNode(ChartRenderContext context)
	{
		// The fill is taken from the default series at index 0; a pattern, if one exists, is
		// appended to the same item list before it is wrapped.
		IItemCollection2 items = context.StyleResolver().DefaultSeries().GetFillColor(0);
		IChainable pattern = context.StyleResolver().DefaultSeries().GetPattern(0);
		if (pattern != null)
		{
			items.Items().Add(pattern);
		}
		return new DataLabelList(items);
	}
}
