/*
 * Turns parsed configuration trees into drawing state. RegisterFontDefinition gathers a font's
 * names and glyph outline entries from one node's children into a table keyed by font name. Both
 * constructors fill the converter's tables, lookup lists and patterns. The second constructor then
 * swaps in the caller's resolver. ComputeBounds parses source text and runs four passes over the
 * resulting layout tree into one element. It sizes a page from the declared or measured extent and
 * flips the element's vertical axis to fit that page.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

internal partial class SvgShapeConverter
{
	private void RegisterFontDefinition(ConfigNode node)
	{
		string key = null;
		string text = null;
		GlyphFontMetrics val = new GlyphFontMetrics();
		foreach (DictionaryEntry dictionaryEntry in node.Children)
		{
			ConfigNode value = (ConfigNode)dictionaryEntry.Value;
			// One child kind supplies the font-level names. Either attribute may be absent, which
			// leaves that name unset.
			if (value.Name == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				if (value.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 9)))
				{
					val.FontName = value.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString();
				}
				if (value.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 9)))
				{
					val.FamilyName = value.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString();
				}
			}
			if (value.Name == LanvoDex.Actions.PdfNamedAction.b("", 9) || value.Name == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				// Key and text are reset for each outline child, so values never carry over from
				// an earlier child that lacked the attribute.
				key = "";
				text = "";
				if (value.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 9)))
				{
					key = value.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString();
				}
				if (value.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 9)))
				{
					text = value.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString();
				}
				// For this child kind the key is forced to a fixed name, whatever attribute it
				// carried.
				if (value.Name == LanvoDex.Actions.PdfNamedAction.b("", 9))
				{
					key = LanvoDex.Actions.PdfNamedAction.b("", 9);
				}
				// An empty key is skipped, and a repeated key keeps the first text stored for it.
				if (!string.IsNullOrEmpty(key) && !val.Outlines.ContainsKey(key))
				{
					val.Outlines.Add(key, text);
				}
			}
		}
		// A definition with no font name is dropped. Hashtable.Add throws on a duplicate key, so
		// registering a second definition with an existing name fails.
		if (!string.IsNullOrEmpty(val.FontName))
		{
			aait.Add(val.FontName, val);
		}
	}

	public SvgShapeConverter()
	{
		aais = new Hashtable();
		aait = new Hashtable();
		aaiu = new Hashtable();
		aaiv = new Hashtable();
		aaiw = new Hashtable();
		aaix = new OutputSink();
		aajc = new Hashtable();
		aajd = new Dictionary<string, Hashtable>();
		aajg = new DefaultDocumentContext();
		aajh = new ArrayList(new int[9] { 10, 18, 6, 4, 1, 14, 12, 16, 8 });
		// The twenty SVG path command letters, each in upper case (absolute coordinates) and lower
		// case (relative coordinates).
		aaji = new ArrayList(new char[20]
		{
			'M', 'm', 'Z', 'z', 'L', 'l', 'H', 'h', 'V', 'v',
			'C', 'c', 'S', 's', 'Q', 'q', 'T', 't', 'A', 'a'
		});
		aajj = new ArrayList(new int[8] { 9, 10, 11, 12, 13, 14, 15, 16 });
		aajk = new ArrayList(new int[2] { 0, 1 });
		aajl = new Hashtable();
		aajm = new Hashtable();
		aajn = new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 2) };
		aajq = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 2), RegexOptions.IgnoreCase | RegexOptions.Multiline);
		aajr = 10f;
		aajs = LanvoDex.Actions.PdfNamedAction.b("", 2);
		aajt = new ArrayList(new string[5]
		{
			LanvoDex.Actions.PdfNamedAction.b("", 2),
			LanvoDex.Actions.PdfNamedAction.b("", 2),
			LanvoDex.Actions.PdfNamedAction.b("", 2),
			LanvoDex.Actions.PdfNamedAction.b("", 2),
			LanvoDex.Actions.PdfNamedAction.b("", 2)
		});
		aaju = new Hashtable();
		aajv = new ArrayList(new string[2]
		{
			LanvoDex.Actions.PdfNamedAction.b("", 2),
			LanvoDex.Actions.PdfNamedAction.b("", 2)
		});
		aajw = new ArrayList(new string[2]
		{
			LanvoDex.Actions.PdfNamedAction.b("", 2),
			LanvoDex.Actions.PdfNamedAction.b("", 2)
		});
		aajx = new ArrayList(new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 2) });
	}

	public SvgShapeConverter(FontResolver4 resolver)
	{
		aais = new Hashtable();
		aait = new Hashtable();
		aaiu = new Hashtable();
		aaiv = new Hashtable();
		aaiw = new Hashtable();
		aaix = new OutputSink();
		aajc = new Hashtable();
		aajd = new Dictionary<string, Hashtable>();
		aajg = new DefaultDocumentContext();
		aajh = new ArrayList(new int[9] { 10, 18, 6, 4, 1, 14, 12, 16, 8 });
		aaji = new ArrayList(new char[20]
		{
			'M', 'm', 'Z', 'z', 'L', 'l', 'H', 'h', 'V', 'v',
			'C', 'c', 'S', 's', 'Q', 'q', 'T', 't', 'A', 'a'
		});
		aajj = new ArrayList(new int[8] { 9, 10, 11, 12, 13, 14, 15, 16 });
		aajk = new ArrayList(new int[2] { 0, 1 });
		aajl = new Hashtable();
		aajm = new Hashtable();
		aajn = new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 4) };
		aajq = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 4), RegexOptions.IgnoreCase | RegexOptions.Multiline);
		aajr = 10f;
		aajs = LanvoDex.Actions.PdfNamedAction.b("", 4);
		aajt = new ArrayList(new string[5]
		{
			LanvoDex.Actions.PdfNamedAction.b("", 4),
			LanvoDex.Actions.PdfNamedAction.b("", 4),
			LanvoDex.Actions.PdfNamedAction.b("", 4),
			LanvoDex.Actions.PdfNamedAction.b("", 4),
			LanvoDex.Actions.PdfNamedAction.b("", 4)
		});
		aaju = new Hashtable();
		aajv = new ArrayList(new string[2]
		{
			LanvoDex.Actions.PdfNamedAction.b("", 4),
			LanvoDex.Actions.PdfNamedAction.b("", 4)
		});
		aajw = new ArrayList(new string[2]
		{
			LanvoDex.Actions.PdfNamedAction.b("", 4),
			LanvoDex.Actions.PdfNamedAction.b("", 4)
		});
		aajx = new ArrayList(new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 4) });
		// This replaces the default context created above with the caller's resolver.
		aajg = resolver;
	}

	internal PageSizeItem ComputeBounds(string source)
	{
		RectangleF bounds = default(RectangleF);
		PageSizeItem pageSize = default(PageSizeItem);
		SizeDefaults defaults = PairLoader.Parse(source);
		CollectActions(defaults.layout, false);
		LayoutElement2 element = new LayoutElement2();
		// A zero in either dimension means that size is still unknown. ResolveStyle may set it
		// through the ref argument.
		SizeF sizeF = new SizeF(0f, 0f);
		// These passes run in a fixed order over the same layout tree, and only ResolveStyle
		// writes into the element.
		NormalizeActionTree(defaults.layout, sizeF, false);
		BuildActionText(defaults.layout);
		ResolveStyle(defaults.layout, element, ref sizeF);
		// Only the missing dimension is taken from the measured bounds. For example, a size of
		// (300, 0) with bounds right 250 and bottom 400 gives (300, 400).
		if (sizeF.Width == 0f || sizeF.Height == 0f)
		{
			bounds = new BoundsMeasurer().MeasureBounds(element);
			if (sizeF.Width == 0f)
			{
				sizeF.Width = bounds.Right;
			}
			if (sizeF.Height == 0f)
			{
				sizeF.Height = bounds.Bottom;
			}
		}
		pageSize = new PageSizeItem(sizeF.Width, sizeF.Height);
		// The element gets a new TransformMatrix2 when it has none, so the multiply below has a
		// matrix to act on.
		if (TransformMatrix2.AreEqual(element.Page(), null))
		{
			element.SetParentElement(new TransformMatrix2());
		}
		// The matrix (1, 0, 0, -1, 0, height) maps y to height − y, flipping the vertical axis.
		// With height 200, a point at y = 30 moves to y = 170.
		element.Page().Multiply(new TransformMatrix2(1f, 0f, 0f, -1f, 0f, sizeF.Height), MatrixOrder.Prepend);
		pageSize.AppendChild(element);
		return pageSize;
	}
}
