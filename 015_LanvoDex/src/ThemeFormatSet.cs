/*
 * Builds default text formats from a document's theme. The primary format has size 1000, the font
 * resolved for ThemeFont.MinorAscii and the first style colour, and it sits beneath the default
 * font family's own format. The secondary format is a bold format based on the primary at 1.2
 * times its size.
 */
using System.Runtime.CompilerServices;

internal class ThemeFormatSet
{
	private const int DefaultSize = 1000;

	private readonly TextFormat primaryFormat;

	private readonly TextFormat secondaryFormat;

	[SpecialName]
	internal bool IsFullLength()
	{
		return this.PrimaryFormat().Size().Value() == 1000;
	}

	[SpecialName]
	internal TextFormat PrimaryFormat()
	{
		return this.primaryFormat;
	}

	[SpecialName]
	internal TextFormat SecondaryFormat()
	{
		return this.secondaryFormat;
	}

	internal ThemeFormatSet(DocumentContext context)
	{
		primaryFormat = ThemeFormatSet.BuildPrimaryFormat(context.Defaults().FontFamily(), context);
		secondaryFormat = new TextFormat();
		secondaryFormat.SetBase(primaryFormat);
		// The size is scaled and then truncated to int, so a primary size of 1000 gives 1200.
		secondaryFormat.SetSize(new LengthValue((int)((double)primaryFormat.Size().Value() * 1.2)));
		secondaryFormat.SetBold(true);
	}

	private static TextFormat BuildPrimaryFormat(FontFamily family, DocumentContext context)
	{
		TextFormat format = new TextFormat();
		format.SetSize(new LengthValue(DefaultSize));
		format.SetFill(new FillStyle());
		format.Font().SetName(context.Theme().FontScheme().Resolve(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeFont.MinorAscii));
		// When the theme yields no name with content, a fixed fallback name is set instead.
		if (!SupportUtil.HasContent(format.Font().Name()))
		{
			format.Font().SetName(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		format.SetContent(ThemeFormatSet.CreateContent(context));

		TextFormat result = family != null ? family.ToTextFormat() : new TextFormat();
		result.SetBase(format);
		return result;
	}

	private static ContentNode2 CreateContent(DocumentContext context)
	{
		IColorNode node = context.Styles().Colors().GetNode(0);
		ColorEntry entry = context.Styles().Colors().GetEntry(0);
		// Colour entry 0 is added under node 0 only when it exists; the node is returned wrapped
		// either way.
		if (entry != null)
		{
			node.Children().Add(entry);
		}
		return new ColorNodeContent(node);
	}
}
