/*
 * Splits a one-line HTML fragment into text runs, each with a font derived from its tag and a
 * position. ParseNodes walks the string; at a '<' it hands over to ParseTag, which consumes an
 * opening tag, the text and the closing tag. Otherwise it makes a plain run. SetTagFromName maps a
 * tag name to Tags_Type, ApplyTagStyle and UpdateFont replace the font, and AdvancePosition places
 * the run and moves X right by its measured width. Y never changes. Results go into the static
 * nodes list, which each call clears and returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

#pragma warning disable CS0612, CS0618

internal class HtmlParser
{
	internal static List<HtmlTextNode> ParseNodes(string html, PointF position, PdfFontBase font)
	{
		// The returned list is the shared static one, so a later call empties and refills the list
		// an earlier caller holds.
		HtmlParser.nodes.Clear();
		html = html.Trim();
		int index = 0;
		do
		{
			index = html.IndexOf('<');
			if (index == 0)
			{
				position = HtmlParser.ParseTag(ref html, index, position, font);
			}
			else
			{
				HtmlTextNode node = new HtmlTextNode();
				// If the name is not in the lookup, the node keeps its default tag.
				HtmlParser.SetTagFromName(node, PdfNamedAction.b("", 3));
				node.SetFont(font);
				HtmlParser.ApplyTagStyle(node);
				if (index > 0)
				{
					node.SetText(html.Substring(0, index));
				}
				if (index < 0)
				{
					node.SetText(html);
				}
				position = HtmlParser.AdvancePosition(node, position);
				HtmlParser.nodes.Add(node);
				// A run that ends before a tag also moves X by the width of a further measured
				// string when its text ends in a space.
				if (index > 0)
				{
					string text = node.GetText();
					if (text != null && text.Length > 0 && text[text.Length - 1] == ' ')
					{
						SizeF spaceSize = node.GetFont().MeasureString(PdfNamedAction.b("", 3));
						position.X = position.X + spaceSize.Width;
					}
					// Cuts html so it starts at the '<', and the next pass takes the tag branch;
					// when index is negative the whole rest was used and the loop ends.
					html = html.Substring(index, html.Length - index);
				}
			}
		}
		while (index >= 0);
		return HtmlParser.nodes;
	}

	/// <summary>
	/// Example: "&lt;b&gt;Hi&lt;/b&gt; there" reads tag "&lt;b&gt;", text "Hi" and closing name
	/// "b", adds the node and leaves " there" in html. The caller turns that into a plain run.
	/// </summary>
	private static PointF ParseTag(ref string html, int start, PointF position, PdfFontBase font)
	{
		bool nested = false;
		HtmlTextNode node = new HtmlTextNode();
		int end = html.IndexOf('>') + 1;
		string tagText = html.Substring(start, end);
		HtmlParser.SetTagFromName(node, tagText);
		html = html.Substring(end, html.Length - end);
		start = html.IndexOf('<');
		// With no '<' after the opening tag, the trailing text is discarded and no node is added.
		if (start < 0)
		{
			return position;
		}
		// Two opening tags in a row: the second one sets the tag, and one combination of the two
		// enum names becomes Tags_Type.bi.
		if (start == 0)
		{
			nested = true;
			Tags_Type outerTag = node.GetTag();
			end = html.IndexOf('>') + 1;
			tagText = html.Substring(start, end);
			HtmlParser.SetTagFromName(node, tagText);
			html = html.Substring(end, html.Length - end);
			start = html.IndexOf('<');
			string combined = outerTag.ToString() + node.GetTag().ToString();
			if (combined == PdfNamedAction.b("", 13) || combined == PdfNamedAction.b("", 13))
			{
				node.SetTag(Tags_Type.bi);
			}
		}
		node.SetText(html.Substring(0, start));
		node.SetFont(font);
		HtmlParser.ApplyTagStyle(node);
		position = HtmlParser.AdvancePosition(node, position);
		end = html.IndexOf('>') + 1;
		// Splitting the closing tag on '<' and '>' leaves the name at index 1, for example "/b",
		// and the slash is then removed.
		string closingName = html.Substring(start, end - start).Split(new char[]
		{
			'<',
			'>'
		})[1];
		closingName = closingName.Replace("/", "");
		// The comparison uses the enum name and is case-sensitive, so a closing tag that differs,
		// even only in case, sets end to 0.
		if (closingName != node.GetTag().ToString() && !nested)
		{
			end = 0;
		}
		if (nested)
		{
			// In nested form, the first closing tag is skipped so that end covers the second one
			// as well.
			html = html.Substring(end, html.Length - end);
			end = html.IndexOf('>') + 1;
		}
		// With end 0 the node is dropped, X and Y reset to zero, and html still starts with the
		// closing tag, which the next pass handles as its own tag.
		if (end == 0)
		{
			position = PointF.Empty;
		}
		else
		{
			HtmlParser.nodes.Add(node);
		}
		html = html.Substring(end, html.Length - end);
		html.Trim();
		return position;
	}

	private static void SetTagFromName(HtmlTextNode node, string name)
	{
		// Brackets and spaces are stripped and the key is lowercased, so matching ignores case.
		// The lookup is built once and reused by every later call.
		name = name.Trim(new char[]
			{
				'<',
				'>',
				' '
			});
		string key = name.ToLower();
		if (ActionLookupTable.aual == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(16);
			table.Add(PdfNamedAction.b("", 2), 0);
			table.Add(PdfNamedAction.b("", 2), 1);
			table.Add(PdfNamedAction.b("", 2), 2);
			table.Add(PdfNamedAction.b("", 2), 3);
			table.Add(PdfNamedAction.b("", 2), 4);
			table.Add(PdfNamedAction.b("", 2), 5);
			table.Add(PdfNamedAction.b("", 2), 6);
			table.Add(PdfNamedAction.b("", 2), 7);
			table.Add(PdfNamedAction.b("", 2), 8);
			table.Add(PdfNamedAction.b("", 2), 9);
			table.Add(PdfNamedAction.b("", 2), 10);
			table.Add(PdfNamedAction.b("", 2), 11);
			table.Add(PdfNamedAction.b("", 2), 12);
			table.Add(PdfNamedAction.b("", 2), 13);
			table.Add(PdfNamedAction.b("", 2), 14);
			table.Add(PdfNamedAction.b("", 2), 15);
			ActionLookupTable.aual = table;
		}
		int index;
		if (!ActionLookupTable.aual.TryGetValue(key, out index))
		{
			return;
		}
		switch (index)
		{
		case 0:
			node.SetTag(Tags_Type.text);
			return;
		case 1:
			node.SetTag(Tags_Type.label);
			return;
		case 2:
			node.SetTag(Tags_Type.a);
			return;
		case 3:
			node.SetTag(Tags_Type.h1);
			return;
		case 4:
			node.SetTag(Tags_Type.h2);
			return;
		case 5:
			node.SetTag(Tags_Type.h3);
			return;
		case 6:
			node.SetTag(Tags_Type.h4);
			return;
		case 7:
			node.SetTag(Tags_Type.h5);
			return;
		case 8:
			node.SetTag(Tags_Type.h6);
			return;
		case 9:
			node.SetTag(Tags_Type.p);
			return;
		case 10:
			node.SetTag(Tags_Type.b);
			return;
		case 11:
			node.SetTag(Tags_Type.b);
			return;
		case 12:
			node.SetTag(Tags_Type.em);
			return;
		case 13:
			node.SetTag(Tags_Type.i);
			return;
		case 14:
			node.SetTag(Tags_Type.small);
			return;
		case 15:
			node.SetTag(Tags_Type.strong);
			return;
		}
	}

	/// <summary>
	/// A size of 0 keeps the current font size; text and label runs keep their font unchanged.
	/// </summary>
	private static void ApplyTagStyle(HtmlTextNode node)
	{
		switch (node.GetTag())
		{
		case Tags_Type.text:
		case Tags_Type.label:
			return;
		case Tags_Type.a:
			HtmlParser.UpdateFont(node, 0f, FontStyle.Underline);
			return;
		case Tags_Type.h1:
			HtmlParser.UpdateFont(node, 32f, FontStyle.Bold);
			return;
		case Tags_Type.h2:
			HtmlParser.UpdateFont(node, 23f, FontStyle.Bold);
			return;
		case Tags_Type.h3:
			HtmlParser.UpdateFont(node, 19f, FontStyle.Bold);
			return;
		case Tags_Type.h4:
			HtmlParser.UpdateFont(node, 15f, FontStyle.Bold);
			return;
		case Tags_Type.h5:
			HtmlParser.UpdateFont(node, 13f, FontStyle.Bold);
			return;
		case Tags_Type.h6:
			HtmlParser.UpdateFont(node, 11f, FontStyle.Bold);
			return;
		case Tags_Type.p:
			HtmlParser.UpdateFont(node, 0f, FontStyle.Regular);
			return;
		case Tags_Type.b:
			HtmlParser.UpdateFont(node, 0f, FontStyle.Bold);
			return;
		case Tags_Type.u:
			HtmlParser.UpdateFont(node, 0f, FontStyle.Underline);
			return;
		case Tags_Type.big:
			HtmlParser.UpdateFont(node, 17f, FontStyle.Bold);
			return;
		case Tags_Type.em:
			HtmlParser.UpdateFont(node, 16f, FontStyle.Regular);
			return;
		case Tags_Type.i:
			HtmlParser.UpdateFont(node, 0f, FontStyle.Italic);
			return;
		case Tags_Type.small:
			HtmlParser.UpdateFont(node, 12f, FontStyle.Regular);
			return;
		case Tags_Type.strong:
			HtmlParser.UpdateFont(node, 16f, FontStyle.Bold);
			return;
		case Tags_Type.bi:
			HtmlParser.UpdateFont(node, 0f, FontStyle.Bold | FontStyle.Italic);
			return;
		}
	}

	/// <summary>
	/// Each branch builds a new font of the same kind as the node's current one. The TrueType
	/// branch passes any style, including combined ones, and prefers the font file when one is set.
	/// The PdfFont and CJK branches handle only single Bold, Italic and Underline, so Regular or
	/// Bold|Italic leaves their font unchanged.
	/// </summary>
	private static void UpdateFont(HtmlTextNode node, float size, FontStyle style)
	{
		if (node.GetFont() is PdfTrueTypeFont)
		{
			PdfTrueTypeFont trueTypeFont = node.GetFont() as PdfTrueTypeFont;
			if (size == 0f)
			{
				size = trueTypeFont.Size;
			}
			if (string.IsNullOrEmpty(trueTypeFont.FontFile))
			{
				node.SetFont(new PdfTrueTypeFont(new Font(trueTypeFont.Name, size, style), true));
			}
			else
			{
				node.SetFont(new PdfTrueTypeFont(new Font(trueTypeFont.FontFile, size, style), true));
			}
		}
		else if (node.GetFont() is PdfFont)
		{
			PdfFont pdfFont = node.GetFont() as PdfFont;
			if (size == 0f)
			{
				size = pdfFont.Size;
			}
			switch (style)
			{
			case FontStyle.Bold:
				node.SetFont(new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Bold));
				break;
			case FontStyle.Italic:
				node.SetFont(new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Italic));
				break;
			case FontStyle.Underline:
				node.SetFont(new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Underline));
				break;
			}
		}
		else if (node.GetFont() is PdfCjkStandardFont)
		{
			PdfCjkStandardFont pdfCjkStandardFont = node.GetFont() as PdfCjkStandardFont;
			if (size == 0f)
			{
				size = pdfCjkStandardFont.Size;
			}
			switch (style)
			{
			case FontStyle.Bold:
				node.SetFont(new PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, PdfFontStyle.Bold));
				break;
			case FontStyle.Italic:
				node.SetFont(new PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, PdfFontStyle.Italic));
				break;
			case FontStyle.Underline:
				node.SetFont(new PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, PdfFontStyle.Underline));
				break;
			}
		}
	}

	/// <summary>
	/// The node takes the current position as its start, and X in the returned point moves past its
	/// text.
	/// </summary>
	private static PointF AdvancePosition(HtmlTextNode node, PointF position)
	{
		node.SetPosition(position);
		SizeF sizeF = node.GetFont().MeasureString(node.GetText());
		position = new PointF(position.X + sizeF.Width, position.Y);
		return position;
	}

	private static List<HtmlTextNode> nodes = new List<HtmlTextNode>();
}
