/*
 * Builds the text styles a chart draws with: a primary run style with a size of 1000, a theme
 * Latin font and a fill from the context; a secondary style that copies it, scaled by 1.2 and set
 * bold; an empty paragraph style; and a centered one. All four are built once in the constructor
 * and handed out unchanged by the accessors.
 */
using System.Runtime.CompilerServices;

internal class ChartFormatter
{
	private const int DefaultFontSize = 1000;

	private readonly RunProperties primaryElement;

	private readonly RunProperties secondaryElement;

	private readonly ParagraphProperties valueStyle;

	private readonly ParagraphProperties centerStyle;

	internal ChartFormatter(ChartContext context)
	{
		primaryElement = CreateRunProperties(context.ahlu().ovi(), context);
		secondaryElement = new RunProperties();
		secondaryElement.CopyFrom(primaryElement);
		// The secondary size is the primary size times 1.2, cut down by the int cast. For example,
		// 1000 gives 1200 and 1001 gives 1201.
		secondaryElement.SetFontSize(new BodyRotation((int)((float)primaryElement.GetFontSize().aqiy() * 1.2f)));
		secondaryElement.SetBold(true);
		valueStyle = new ParagraphProperties();
		centerStyle = new ParagraphProperties();
		centerStyle.Alignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Center);
	}

	[SpecialName]
	internal bool IsDefaultSize()
	{
		// Compares with the literal 1000. This is the value of DefaultFontSize and the size
		// CreateRunProperties sets.
		return PrimaryElement().GetFontSize().aqiy() == 1000;
	}

	[SpecialName]
	internal RunProperties PrimaryElement()
	{
		return primaryElement;
	}

	[SpecialName]
	internal RunProperties SecondaryElement()
	{
		return secondaryElement;
	}

	[SpecialName]
	internal ParagraphProperties ValueStyle()
	{
		return valueStyle;
	}

	[SpecialName]
	internal ParagraphProperties CenterStyle()
	{
		return centerStyle;
	}

	/// <summary>
	/// Collects size, font and fill in a local RunProperties, then copies them onto
	/// workbook.get_Style() when a workbook is given, or onto a new instance when it is not. The
	/// object returned is the one that receives the copy.
	/// </summary>
	private static RunProperties CreateRunProperties(ChartWorkbook workbook, ChartContext context)
	{
		RunProperties properties = new RunProperties();
		properties.SetFontSize(new BodyRotation(1000));
		properties.SetLatinFont(new FontStyle2());
		properties.GetLatinFont().Label(context.ahlr().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeFont.MinorAscii));
		int value = 15;
		// If the theme minor font gives no text, a fallback label is used instead.
		if (!GeneralUtils.HasText(properties.GetLatinFont().Label()))
		{
			properties.GetLatinFont().Label(LanvoDex.Actions.PdfNamedAction.b("", value));
		}
		properties.SetFill(CreateFill(context));
		RunProperties result;
		if (workbook != null)
		{
			result = workbook.get_Style();
		}
		else
		{
			result = new RunProperties();
		}
		result.CopyFrom(properties);
		return result;
	}

	/// <summary>
	/// Takes item 0 of the context's axis collection. If the chart axis at index 0 exists, it is
	/// appended to that collection's list before the collection is wrapped.
	/// </summary>
	private static AxisDefinition CreateFill(ChartContext context)
	{
		AxisCollection axisCollection = context.ahlq().owv().__nef2d127de37b942baad06145(0);
		ChartAxis2 chartAxis = context.ahlq().owv().jgq(0);
		if (chartAxis != null)
		{
			axisCollection.__n6b86b273ff34fce19d6b804e().Add(chartAxis);
		}
		return new AxisWrapper(axisCollection);
	}
}
