/*
 * Parses a chart text element from an XmlReader into a ChartTextArea. ReadChartAreaSize walks the
 * element's children: one child yields a TextSettings through ReadRunProperties and
 * ReadFontProperties, and another is passed with those settings to ReadTextRunList, which applies
 * the font to the text area and appends text. ReadFontProperties turns font attributes into a
 * TextSettings, using ResolveFontName for the typeface and ReadFontColor for the color. Each
 * reader method starts on its element's start tag and moves the reader past the end tag, so the
 * caller's sibling loop can continue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders;

internal partial class ChartEffectParser
{
	private static void ReadChartAreaSize(XmlReader reader, ChartTextArea textArea, ChartColorContext context, float? fontSize)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 11))
		{
			throw new XmlException(RecordTableEnumerator.b("", 11));
		}
		// Steps past the start tag so the loop sees the children; the Read after the loop consumes
		// the matching end tag.
		reader.Read();
		// Only set by the properties child, so a run list that comes before it gets null settings.
		TextSettings textSettings = null;
		List<spr356.cl> list = null;
		// Existing run entries are copied into a new list so later text children can append to
		// them; the list stays null when the area has no such runs.
		if (textArea is XlsChartTextArea && (textArea as XlsChartTextArea).ChartAlRuns != null)
		{
			list = new List<spr356.cl>((textArea as XlsChartTextArea).ChartAlRuns.apyk());
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else
			{
				string localName;
				if ((localName = reader.LocalName) != null && localName == RecordTableEnumerator.b("", 11))
				{
					textSettings = ReadRunProperties(reader, context, fontSize);
				}
				else if (localName != null && localName == RecordTableEnumerator.b("", 11))
				{
					// The same list is passed back in and reassigned, so several run-list children
					// add to one growing sequence.
					list = ReadTextRunList(reader, textArea, context, textSettings, list);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}

	private static TextSettings ReadRunProperties(XmlReader reader, ChartColorContext context, float? fontSize)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		TextSettings textSettings = null;
		// For a self-closing element there are no children to read, and the Read after the block
		// consumes the element itself.
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
				}
				else
				{
					string localName;
					if ((localName = reader.LocalName) != null && localName == RecordTableEnumerator.b("", 4))
					{
						// When the matching child appears more than once, the last one's settings
						// win.
						textSettings = ReadFontProperties(reader, context, fontSize);
					}
					else
					{
						reader.Skip();
					}
				}
			}
		}
		reader.Read();
		return textSettings;
	}

	/// <summary>
	/// Same as ReadFontProperties with no inherited size, so FontSize stays null unless the element
	/// gives one.
	/// </summary>
	internal static TextSettings ReadTextSettings(XmlReader reader, ChartColorContext context)
	{
		return ReadFontProperties(reader, context, null);
	}

	internal static TextSettings ReadFontProperties(XmlReader reader, ChartColorContext context, float? fontSize)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		TextSettings textSettings = new TextSettings();
		// A caller-supplied size is the default; a size attribute overrides it.
		textSettings.FontSize = fontSize;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
		{
			textSettings.Bold = new bool?(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
		{
			textSettings.Italic = new bool?(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
		{
			// The attribute is divided by 100, so a value of 1200 gives a 12-point size.
			textSettings.FontSize = new float?(XmlConvert.ToSingle(reader.Value) / 100f);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
		{
			// Any value other than one fixed string counts as struck through, and that value is
			// kept as the strike type.
			textSettings.Striked = new bool?(reader.Value != RecordTableEnumerator.b("", 0));
			if (textSettings.Striked.Value)
			{
				textSettings.StrikeType = reader.Value;
			}
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
		{
			textSettings.Language = reader.Value;
		}
		// An empty attribute value does not mark the text as underlined.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)) && reader.Value != null && reader.Value != "")
		{
			textSettings.Underline = new bool?(true);
			textSettings.UnderlineType = reader.Value;
		}
		// Returns from the attributes to the element node so IsEmptyElement and Read below act on
		// the element.
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
				}
				else
				{
					string localName;
					if ((localName = reader.LocalName) == null)
					{
						reader.Skip();
					}
					else if (localName == RecordTableEnumerator.b("", 0))
					{
						textSettings.HasLatin = new bool?(true);
						if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
						{
							string actualFontName = reader.Value;
							// The raw attribute is kept as ActualFontName, and FontName gets the
							// resolved typeface, which differs only for the names ResolveFontName
							// recognizes.
							string fontName = ResolveFontName(reader.Value.ToString());
							textSettings.ActualFontName = actualFontName;
							textSettings.FontName = fontName;
						}
						reader.MoveToElement();
						reader.Skip();
					}
					else if (localName == RecordTableEnumerator.b("", 0))
					{
						ReadFontColor(reader, textSettings, context);
					}
					else if (localName == RecordTableEnumerator.b("", 0))
					{
						OColor oColor = (OColor)Color.Empty;
						// A color object is handed to ReadLineWidth, and its value resolved
						// against the workbook becomes the underline color only when a workbook is
						// present.
						ReadLineWidth(reader, context, oColor);
						if (context.appu().Workbook != null)
						{
							textSettings.UnderlineColor = new Color?(oColor.apm(context.appu().Workbook));
						}
					}
					else
					{
						reader.Skip();
					}
				}
			}
		}
		reader.Read();
		return textSettings;
	}

	internal static string ResolveFontName(string fontName)
	{
		XlsFont known_font = null;
		// Only three exact names are resolved; any other name, including null, is returned
		// unchanged.
		if (fontName == RecordTableEnumerator.b("", 19) || fontName == RecordTableEnumerator.b("", 19) || fontName == RecordTableEnumerator.b("", 19))
		{
			// The name is split on '-', so the part before the first hyphen must match a fixed
			// prefix and the part after it picks which MajorFonts entry to look up.
			string[] array = fontName.Split(new char[] { '-' });
			if (RecordTableEnumerator.b("", 19) == array[0])
			{
				string fontKind = array[1];
				if (fontKind != null)
				{
					if (RecordTableEnumerator.b("", 19) == fontKind)
					{
						workbook.MajorFonts.TryGetValue(RecordTableEnumerator.b("", 19), out known_font);
					}
					else if (RecordTableEnumerator.b("", 19) == fontKind)
					{
						workbook.MajorFonts.TryGetValue(RecordTableEnumerator.b("", 19), out known_font);
					}
					else if (RecordTableEnumerator.b("", 19) == fontKind)
					{
						workbook.MajorFonts.TryGetValue(RecordTableEnumerator.b("@A;", 19), out known_font);
					}
				}
			}
			return known_font.FontName;
		}
		return fontName;
	}

	private static void ReadFontColor(XmlReader reader, TextSettings textSettings, ChartColorContext context)
	{
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
				}
				else
				{
					string localName;
					// Whichever of the two color children comes last sets FontColor.
					if ((localName = reader.LocalName) != null && localName == RecordTableEnumerator.b("", 16))
					{
						textSettings.FontColor = new Color?(ReadColor(reader, context));
					}
					else if (localName != null && localName == RecordTableEnumerator.b("", 16))
					{
						textSettings.FontColor = new Color?(ReadDefaultColor(reader, context));
					}
					else
					{
						reader.Skip();
					}
				}
			}
		}
		reader.Read();
	}

	private static List<spr356.cl> ReadTextRunList(XmlReader reader, ChartTextArea textArea, ChartColorContext context, TextSettings textSettings, List<spr356.cl> runs)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 2))
		{
			throw new XmlException(RecordTableEnumerator.b("", 2));
		}
		// The font is applied to the text area before any text is read, using the workbook when
		// the context provides one.
		reader.Read();
		if (context.appu() != null)
		{
			IWorkbook workbook = context.appu().Workbook;
			ApplyFontSettingsWithWorkbook((IInternalFont)textArea, textSettings, workbook);
		}
		else
		{
			ApplyFontSettings((IInternalFont)textArea, textSettings);
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else
			{
				string localName;
				if ((localName = reader.LocalName) != null && localName == RecordTableEnumerator.b("", 2))
				{
					ReadRunProperties(reader, textArea, context, textSettings);
				}
				else if (localName != null && localName == RecordTableEnumerator.b("", 2))
				{
					// The run's start offset is the text length before appending, so with Text
					// "Sales" (length 5) a following "Q1" records a run starting at 5 with the
					// current font index.
					ushort num = 0;
					if (textArea.Text != null)
					{
						num = (ushort)textArea.Text.Length;
					}
					textArea.Text += reader.ReadElementContentAsString();
					if (runs != null)
					{
						runs.Add(new spr356.cl(num, (ushort)textArea.Font.Index));
						// The whole run list is written back after each text child, so the area's
						// runs always match the text read so far.
						if (textArea is XlsChartTextArea && (textArea as XlsChartTextArea).ChartAlRuns != null)
						{
							(textArea as XlsChartTextArea).ChartAlRuns.apyk(runs.ToArray());
						}
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
		return runs;
	}
}
