/*
 * Builds a ChartSheet from XML. The entry method checks the current element's name, walks its
 * child elements, and sends each of four known names to a reader that fills the matching
 * ChartSheet slot. Each reader takes one attribute, then passes its element's children to
 * ReadChildren. ReadChildren parses them through the lazily created Properties() helper and
 * attaches each non-null result.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles;

internal class ChartElementParser : ActionBase, IDocumentFactory
{
	private ChartElementProperties properties;

	public ChartElementParser(ActionContext context)
		: base(context)
	{
	}

	public ChartElementProperties Properties()
	{
		// Created on first use, so a value given to SetProperties beforehand replaces the default
		// PdfActionParser.
		if (properties == null)
		{
			properties = new PdfActionParser(nkk());
		}
		return properties;
	}

	public void SetProperties(ChartElementProperties value)
	{
		properties = value;
	}

	public ChartSheet __n5feceb66ffc86f38d952786c(XmlContentReader reader)
	{
		int num = 4;
		nkl(reader);
		// A mismatched root element yields null rather than a partly filled ChartSheet.
		if (nkj.LocalName() != PdfNamedAction.b("", num))
		{
			return null;
		}
		ChartSheet sheet = new ChartSheet();
		while (nkj.IsStartElement(PdfNamedAction.b("", num)))
		{
			string text = nkj.LocalName();
			if (text == PdfNamedAction.b("", num))
			{
				sheet.Primary(ReadFillStyle());
			}
			else if (text == PdfNamedAction.b("", num))
			{
				sheet.Secondary(ReadSpanNode());
			}
			else if (text == PdfNamedAction.b("", num))
			{
				sheet.Tertiary(ReadFontReference());
			}
			else if (text == PdfNamedAction.b("", num))
			{
				sheet.Quaternary(ReadIndexedResolver());
			}
			else
			{
				// Elements with unrecognized names go to nkn instead of a reader.
				nkn();
			}
		}
		return sheet;
	}

	private IndexedResolver ReadIndexedResolver()
	{
		IndexedResolver resolver = new IndexedResolver();
		resolver.Index(nkj.GetAttributeInt(PdfNamedAction.b("", 16), 0));
		ReadChildren(resolver);
		return resolver;
	}

	private FontReference ReadFontReference()
	{
		int num = 17;
		FontReference font = new FontReference();
		string text = nkj.GetAttribute(PdfNamedAction.b("", num), string.Empty);
		// A missing attribute reads as the empty string; when no branch matches, ubz is never
		// called.
		if (text == PdfNamedAction.b("", num))
		{
			font.ubz(DmlFontCollectionIndex.Major);
		}
		else if (text == PdfNamedAction.b("", num))
		{
			font.ubz(DmlFontCollectionIndex.Minor);
		}
		else if (text == PdfNamedAction.b("", num))
		{
			font.ubz(DmlFontCollectionIndex.None);
		}
		ReadChildren(font);
		return font;
	}

	private SpanNode ReadSpanNode()
	{
		SpanNode node = new SpanNode();
		node.CurrentIndex(nkj.GetAttributeInt(PdfNamedAction.b("", 18), 0));
		ReadChildren(node);
		return node;
	}

	private FillStyle ReadFillStyle()
	{
		FillStyle fill = new FillStyle();
		fill.aaks(nkj.GetAttributeInt(PdfNamedAction.b("", 7), 0));
		ReadChildren(fill);
		return fill;
	}

	private void ReadChildren(ChildElement element)
	{
		IColorScheme scheme = null;
		string text = nkj.LocalName();
		// The parent's name is captured before any child is read and passed to each IsStartElement
		// check. A null from ReadActionBody is not attached.
		while (nkj.IsStartElement(text))
		{
			scheme = Properties().ReadActionBody(nkj);
			if (scheme != null)
			{
				element.Host(scheme);
			}
		}
	}
}
