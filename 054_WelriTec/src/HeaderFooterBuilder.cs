/*
 * Fills one header or footer slot of a section from its markup element. The element name picks one
 * of six HeadersFooters slots, and a node looked up for the section supplies page layout. The
 * element's child paragraphs, headings, lists, tables and indexes then go to their builders, with
 * that slot as the owner.
 */
using WelriTec;

internal class HeaderFooterBuilder
{
	private HeaderFooterBuilder()
	{
	}

	internal static void BuildHeaderFooter(ConversionContext context, SectionNode documentStyle, string elementName)
	{
		// This lookup runs before any child is read; when it returns null, the method still picks
		// a slot but then returns without reading any child elements.
		HeaderFooterNode headerFooterNode = context.method_13().method_2(documentStyle.method_4(), null, context.method_20(), true) as HeaderFooterNode;
		WelriTec.Documents.HeaderFooterType headerFooterType = GetHeaderFooterType(documentStyle, elementName);
		HeaderFooter headerFooter = null;
		// Each of the six values GetHeaderFooterType can return has a case, so the slot always
		// comes from the section's HeadersFooters.
		switch (headerFooterType)
		{
		case WelriTec.Documents.HeaderFooterType.HeaderEven:
			headerFooter = documentStyle.method_8().HeadersFooters.EvenHeader;
			break;
		case WelriTec.Documents.HeaderFooterType.HeaderOdd:
			headerFooter = documentStyle.method_8().HeadersFooters.OddHeader;
			break;
		case WelriTec.Documents.HeaderFooterType.FooterEven:
			headerFooter = documentStyle.method_8().HeadersFooters.EvenFooter;
			break;
		case WelriTec.Documents.HeaderFooterType.FooterOdd:
			headerFooter = documentStyle.method_8().HeadersFooters.OddFooter;
			break;
		case WelriTec.Documents.HeaderFooterType.HeaderFirstPage:
			headerFooter = documentStyle.method_8().HeadersFooters.FirstPageHeader;
			break;
		case WelriTec.Documents.HeaderFooterType.FooterFirstPage:
			headerFooter = documentStyle.method_8().HeadersFooters.FirstPageFooter;
			break;
		}
		if (!(headerFooterNode != null))
		{
			return;
		}
		// Names starting with "header" use method_12, and all others use method_14; when that
		// gives null, pageLayout stays null and the SectPr copy is skipped.
		ContainerNode container = (elementName.StartsWith("header") ? headerFooterNode.method_12() : headerFooterNode.method_14());
		var pageLayout = container != null ? container.method_4() : null;
		if (elementName.EndsWith("-left"))
		{
			context.method_9().Settings.bool_38 = true;
		}
		if (pageLayout != null)
		{
			pageLayout.method_43(documentStyle.method_8().SectPr);
		}
		// Children are read until method_16 returns false for this element; unknown children, and
		// indexes that IndexBuilder refuses, go to vmethod_1.
		while (context.method_11().method_16(elementName))
		{
			string text = context.method_11().method_6();
			switch (text)
			{
			case "p":
			case "h":
				ParagraphBuilder.smethod_1(context, context.method_11().method_6(), headerFooter);
				break;
			case "list":
				ListBuilder.smethod_0(context, headerFooter, null);
				break;
			case "table":
				TableBuilder.smethod_0(context, headerFooter);
				break;
			case "alphabetical-index":
			case "object-index":
			case "table-of-content":
			case "user-index":
			case "table-index":
			case "illustration-index":
			case "bibliography":
				if (!IndexBuilder.smethod_0(context, headerFooter, documentStyle))
				{
					context.method_11().vmethod_1();
				}
				break;
			default:
				context.method_11().vmethod_1();
				break;
			}
		}
	}

	/// <summary>
	/// The "-left" test runs before the first-page test, so a left element is never first-page, and
	/// any name not starting with "header" counts as a footer: "footer-left" gives FooterEven,
	/// while "footer" gives FooterFirstPage when smethod_16 accepts the section's method_6(), else
	/// FooterOdd.
	/// </summary>
	private static WelriTec.Documents.HeaderFooterType GetHeaderFooterType(SectionNode documentStyle, string elementName)
	{
		if (elementName.StartsWith("header"))
		{
			if (elementName.EndsWith("-left"))
			{
				return WelriTec.Documents.HeaderFooterType.HeaderEven;
			}
			if (StringUtils.smethod_16(documentStyle.method_6()))
			{
				return WelriTec.Documents.HeaderFooterType.HeaderFirstPage;
			}
			return WelriTec.Documents.HeaderFooterType.HeaderOdd;
		}
		if (elementName.EndsWith("-left"))
		{
			return WelriTec.Documents.HeaderFooterType.FooterEven;
		}
		if (StringUtils.smethod_16(documentStyle.method_6()))
		{
			return WelriTec.Documents.HeaderFooterType.FooterFirstPage;
		}
		return WelriTec.Documents.HeaderFooterType.FooterOdd;
	}
}
