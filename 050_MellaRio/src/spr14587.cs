/*
 * Turns the spreadsheet page setup's header and footer strings into styled element lists, one list
 * per left, centre or right section. HeaderFooterSet.Build first gathers the field values: date,
 * time, sheet name, and the file path and name when known. It then passes each of the six strings
 * to HeaderFooterSection.Create, which hands non-blank text to the nested SectionParser. The
 * parser walks the ampersand codes while holding a running NamedStyle and a text buffer. Before
 * each style change or field it flushes the buffered text, so every element keeps the style that
 * was in force when it was written.
 */
using System;

using System.Drawing;

using System.Collections.Generic;

using MellaRio.Conversion.Element.HeaderFooter;



internal class HeaderFooterSection : EmptyPlaceholderTwo

{

	private List<EmptyPlaceholderOne> elements;



	private Image picture;



	private HeaderFooterSection()

	{

	}



	internal List<EmptyPlaceholderOne> Elements

	{

		get

		{

			return elements;

		}

		private set

		{

			elements = value;

		}

	}



	internal Image Picture

	{

		get

		{

			return picture;

		}

		private set

		{

			picture = value;

		}

	}



	/// <summary>
	/// Returns null for null, empty or all-whitespace text, so a section with nothing to show never
	/// gets an object. Text that is not blank is trimmed before parsing.
	/// </summary>
	internal static HeaderFooterSection Create(string text, Image image, Dictionary<HFFieldType, string> fieldValues)

	{

		if (!string.IsNullOrEmpty(text) && (text = text.Trim()).Length > 0)

		{

			HeaderFooterSection section = HeaderFooterSection.SectionParser.ParseSection(text, fieldValues);

			section.Picture = image;

			return section;

		}

		return null;

	}



	private class SectionParser

	{

		/// <summary>
		/// Maps each font style to the suffix that may end a quoted font name. It is filled once by
		/// the static constructor.
		/// </summary>
		private static Dictionary<System.Drawing.FontStyle, string> fontStyleSuffixes;



		private string source;



		private Dictionary<HFFieldType, string> fieldValues;



		private System.Text.StringBuilder textBuffer;



		private NamedStyle style;



		private List<EmptyPlaceholderOne> elements;



		private SectionParser(string text, Dictionary<HFFieldType, string> values)

		{

			source = text;

			fieldValues = values;

		}



		/// <summary>
		/// Resets the elements, style and buffer on every call, so the result depends only on
		/// source. The loop takes two characters per step, and index &lt; last guarantees that both
		/// exist. An '&amp;' consumes itself and its code letter. Plain text appends both
		/// characters unless the second is '&amp;', which is left for the next step.
		/// </summary>
		private List<EmptyPlaceholderOne> Parse()

		{

			elements = new List<EmptyPlaceholderOne>();

			style = new NamedStyle();

			textBuffer = new System.Text.StringBuilder();

			int index = 0;

			int last = source.Length - 1;

			while (index < last)

			{

				char current = source[index++];

				char next = source[index];

				if (current == '&')

				{

					index++;

					// A code not listed here, including "&&", appends only the character after the
					// ampersand, so "&&" yields one literal '&'.
					switch (next)

					{

					case 'A':

						FlushText(true);

						AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.SheetName);

						break;

					case 'B':

					{

						FlushText(true);

						// XOR toggles the bold flag: a second &B turns it off and leaves the other
						// flags untouched.
						style.SetFontStyle(style.GetFontStyle() ^ System.Drawing.FontStyle.Bold);

						break;

					}

					case 'D':

						FlushText(true);

						AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Date);

						break;

					case 'E':

						FlushText(true);

						// &E and &U share one underline setting. After &U, an &E switches to
						// double instead of turning the underline off.
						if (style.GetUnderlineType() == MellaRio.FontUnderlineType.Double)

						{

							style.SetUnderlineType(MellaRio.FontUnderlineType.None);

						}

						else

						{

							style.SetUnderlineType(MellaRio.FontUnderlineType.Double);

						}

						break;

					case 'F':

						FlushText(true);

						AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FileName);

						break;

					case 'G':

						FlushText(true);

						AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.NumberOfPages);

						break;

					case 'I':

					{

						FlushText(true);

						style.SetFontStyle(style.GetFontStyle() ^ System.Drawing.FontStyle.Italic);

						break;

					}

					case 'K':

						FlushText(true);

						// Reads exactly the six characters after the code. If fewer remain, the
						// rest of the source is skipped.
						if (index + 6 <= source.Length)

						{

							style.SetName(source.Substring(index, 6));

							index += 6;

						}

						else

						{

							index = source.Length;

						}

						break;

					case 'N':

						FlushText(true);

						AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.NumberOfPages);

						break;

					case 'P':

						FlushText(true);

						AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.PageNumber);

						break;

					case 'S':

					{

						FlushText(true);

						style.SetFontStyle(style.GetFontStyle() ^ System.Drawing.FontStyle.Strikeout);

						break;

					}

					case 'T':

						FlushText(true);

						AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Time);

						break;

					case 'U':

					{

						FlushText(true);

						if (style.GetUnderlineType() == MellaRio.FontUnderlineType.Single)

						{

							style.SetUnderlineType(MellaRio.FontUnderlineType.None);

						}

						else

						{

							style.SetUnderlineType(MellaRio.FontUnderlineType.Single);

						}

						break;

					}

					case 'X':

						FlushText(true);

						// &X and &Y exclude each other: each clears the other's flag before
						// toggling its own.
						style.SetIsDefault(false);

						style.SetIsLocked(!style.GetIsLocked());

						break;

					case 'Y':

						FlushText(true);

						style.SetIsLocked(false);

						style.SetIsDefault(!style.GetIsDefault());

						break;

					case 'Z':

						FlushText(true);

						AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FilePath);

						break;

					case '"':

					{

						FlushText(true);

						// Takes everything up to the next quote as the font name. Without a
						// closing quote, parsing jumps to the end of the source.
						int closingQuote = source.IndexOf('"', index);

						if (closingQuote != -1)

						{

							string text = source.Substring(index, closingQuote - index);

							style.SetFontName(text);

							int commaIndex = text.LastIndexOf(',');

							if (commaIndex != -1)

							{

								// Runs only when the name has a comma. The first suffix in
								// enumeration order that matches replaces the whole font style
								// (not an XOR) and is stripped from the name.
								foreach (KeyValuePair<System.Drawing.FontStyle, string> item in fontStyleSuffixes)

								{

									if (text.EndsWith(item.Value))

									{

										style.SetFontStyle(item.Key);

										style.SetFontName(text.Substring(0, text.Length - item.Value.Length));

										break;

									}

								}

							}

							index = closingQuote + 1;

							break;

						}

						index = source.Length;

						break;

					}

					case '0':

					case '1':

					case '2':

					case '3':

					case '4':

					case '5':

					case '6':

					case '7':

					case '8':

					case '9':

					{

						// Accumulates every following digit, so "&12" gives 1, then 1*10+2 = 12.
						// The check index <= last stops at the end of the string. Text buffered
						// before the number is flushed with the previous size.
						int fontSize = next - '0';

						while (index <= last)

						{

							char digit = source[index];

							if (digit < '0' || digit > '9')

							{

								break;

							}

							fontSize = fontSize * 10 + digit - 48;

							index++;

						}

						FlushText(true);

						style.SetFontSize((float)fontSize);

						break;

					}

					default:

						AppendChar(next);

						break;

					}

				}

				else

				{

					AppendChar(current);

					if (next != '&')

					{

						AppendChar(next);

						index++;

					}

				}

			}

			// Handles an odd leftover character that the pair loop could not take. For "abc", the
			// first step consumes "ab" and stops at index 2 == last, so 'c' is appended here. A
			// trailing lone '&' also lands here as a literal.
			if (index == last)

			{

				AppendChar(source[index]);

			}

			// The final flush passes the live style, because nothing will change it afterwards.
			FlushText(false);

			return elements;

		}



		/// <summary>
		/// An empty buffer adds no element, but the buffer is always cleared. A copied style keeps
		/// later toggles from reaching text that is already emitted.
		/// </summary>
		private void FlushText(bool copyStyle)

		{

			if (textBuffer.Length > 0)

			{

				spr4470 element = new spr4470();

				element.w(copyStyle ? style.Duplicate2() : style);

				element.w(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Text);

				element.w(textBuffer.ToString());

				elements.Add(element);

			}

			textBuffer.Length = 0;

		}



		private void AppendChar(char value)

		{

			textBuffer.Append(value);

		}



		/// <summary>
		/// Fields always get a copy of the style. The value string is attached only when the
		/// dictionary holds this field type; otherwise the element carries just the type.
		/// </summary>
		private void AddField(HFFieldType fieldType)

		{

			spr4470 element = new spr4470();

			element.w(style.Duplicate2());

			element.w(fieldType);

			if (fieldValues != null && fieldValues.ContainsKey(fieldType))

			{

				element.w(fieldValues[fieldType]);

			}

			elements.Add(element);

		}



		internal static HeaderFooterSection ParseSection(string text, Dictionary<HFFieldType, string> values)

		{

			HeaderFooterSection.SectionParser parser = new HeaderFooterSection.SectionParser(text, values);

			parser.Parse();

			HeaderFooterSection section = new HeaderFooterSection();

			// The list stored here is the one built by the call whose result is assigned.
			section.Elements = parser.Parse();

			return section;

		}



		static SectionParser()

		{

			fontStyleSuffixes = new Dictionary<System.Drawing.FontStyle, string>

			{

				{ System.Drawing.FontStyle.Regular, MellaRio.Converter.SheetFinishedEventHandler.b("", 9) },

				{ System.Drawing.FontStyle.Italic, MellaRio.Converter.SheetFinishedEventHandler.b("", 9) },

				{ System.Drawing.FontStyle.Bold, MellaRio.Converter.SheetFinishedEventHandler.b("", 9) },

				{ System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, MellaRio.Converter.SheetFinishedEventHandler.b("", 9) }

			};

		}

	}

}

internal class EmptyElement : EmptyPlaceholderOne

{

	public EmptyElement()

	{

	}

}

internal class HeaderFooterSet

{

	private HeaderFooterSection leftSection;



	private HeaderFooterSection centerSection;



	private HeaderFooterSection rightSection;



	private bool isHeader;



	internal HeaderFooterSection LeftSection

	{

		get

		{

			return leftSection;

		}

		private set

		{

			leftSection = value;

		}

	}



	internal HeaderFooterSection CenterSection

	{

		get

		{

			return centerSection;

		}

		private set

		{

			centerSection = value;

		}

	}



	internal HeaderFooterSection RightSection

	{

		get

		{

			return rightSection;

		}

		private set

		{

			rightSection = value;

		}

	}



	internal bool IsHeader

	{

		get

		{

			return isHeader;

		}

		private set

		{

			isHeader = value;

		}

	}



	private HeaderFooterSet()

	{

	}



	/// <summary>
	/// Computes the field values once and shares them across all six sections, so every section
	/// shows the same date and time. Date and time use the current culture's short formats.
	/// </summary>
	internal static HeaderFooterSet[] Build(MellaRio.Worksheet sheet)

	{

		MellaRio.Workbook workbook = sheet.Workbook;

		MellaRio.PageSetup pageSetup = sheet.PageSetup;

		Dictionary<HFFieldType, string> dictionary = new Dictionary<HFFieldType, string>();

		System.DateTime now = System.DateTime.Now;

		dictionary[HFFieldType.Date] = now.ToShortDateString();

		dictionary[HFFieldType.Time] = now.ToShortTimeString();

		dictionary[HFFieldType.SheetName] = sheet.Name;

		if (workbook != null && !string.IsNullOrEmpty(workbook.FileName))

		{

			// Splits the full path into directory and name. For example, C:\docs\book.xlsx gives
			// "C:\docs\" (with the trailing separator) and "book.xlsx". Without a file name, these
			// two fields have no value.
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(workbook.FileName);

			string text = fileInfo.FullName;

			string text2 = fileInfo.Name;

			text = text.Substring(0, text.Length - text2.Length);

			dictionary[HFFieldType.FilePath] = text;

			dictionary[HFFieldType.FileName] = text2;

		}

		// Element 0 is always the header and element 1 the footer. Any section whose text is blank
		// is null.
		return new HeaderFooterSet[2]

		{

			new HeaderFooterSet

			{

				IsHeader = true,

				LeftSection = HeaderFooterSection.Create(pageSetup.LeftHeader, pageSetup.LeftHeaderImage, dictionary),

				CenterSection = HeaderFooterSection.Create(pageSetup.CenterHeader, pageSetup.CenterHeaderImage, dictionary),

				RightSection = HeaderFooterSection.Create(pageSetup.RightHeader, pageSetup.RightHeaderImage, dictionary)

			},

			new HeaderFooterSet

			{

				IsHeader = false,

				LeftSection = HeaderFooterSection.Create(pageSetup.LeftFooter, pageSetup.LeftFooterImage, dictionary),

				CenterSection = HeaderFooterSection.Create(pageSetup.CenterFooter, pageSetup.CenterFooterImage, dictionary),

				RightSection = HeaderFooterSection.Create(pageSetup.RightFooter, pageSetup.RightFooterImage, dictionary)

			}

		};

	}

}
