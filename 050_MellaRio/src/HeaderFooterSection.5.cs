/*
 * Turns a header/footer format string into a section: a list of styled text runs and field
 * placeholders, plus an optional picture. Create rejects blank input, then a nested parser walks
 * the string once, keeping a current style and a text buffer. Each '&' code either changes the
 * style or inserts a field, and the buffer is flushed into a text run with a copy of the style
 * first, so each run keeps the formatting that was active while its text was gathered.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;

internal class HeaderFooterSection : SectionBase
{
    private List<RecordBase> elements;
	private Image picture;

    private HeaderFooterSection()
    {
        
    }

    internal List<RecordBase> GetElements()
	{
		return this.elements;
	}
	private void SetElements(List<RecordBase> value)
	{
		this.elements = value;
	}
	internal Image GetPicture()
	{
		return this.picture;
	}
	private void SetPicture(Image value)
	{
		this.picture = value;
	}
	/// <summary>
	/// Returns null for null, empty or whitespace-only formats; otherwise parses the trimmed string
	/// and attaches the image, which may itself be null.
	/// </summary>
	internal static HeaderFooterSection Create(string format, Image image, Dictionary<HFFieldType, string> fieldValues)
	{
		if (string.IsNullOrEmpty(format))
		{
			return null;
		}
		if ((format = format.Trim()).Length == 0)
		{
			return null;
		}
		HeaderFooterSection section = HeaderFooterParser.Create(format, fieldValues);
		section.SetPicture(image);
		return section;
	}

	private class HeaderFooterParser 
	{
		/// <summary>
		/// Suffix strings matched against the end of a quoted font name that contains a comma; a
		/// match sets the font style outright instead of toggling it.
		/// </summary>
		private static Dictionary<FontStyle, string> fontStyleSuffixes = new Dictionary<FontStyle, string>
		{
			{
				FontStyle.Regular,
				string.Intern("胑")
			},
			{
				FontStyle.Italic,
				string.Intern("改")
			},
			{
				FontStyle.Bold,
				string.Intern("攑")
			},
			{
				FontStyle.Bold | FontStyle.Italic,
				string.Intern("救")
			}
		};

		private string source;
		private Dictionary<HFFieldType, string> fieldValues;
		private StringBuilder text;
		private NamedStyle style;
		private List<RecordBase> elements;

		private HeaderFooterParser(string format, Dictionary<HFFieldType, string> values)
		{
			source = format;
			fieldValues = values;
		}

		/// <summary>
		/// Parse resets elements, style and text before starting, so each call builds its list from
		/// scratch.
		/// </summary>
		private List<RecordBase> Parse()
		{
			char current;
			char next;
			int closingQuote;
			string fontName;
			int commaIndex;
			int fontSize;
			char digit;

			elements = new List<RecordBase>();
			style = new NamedStyle();
			text = new StringBuilder();
			int position = 0;
			int last = source.Length - 1;

			while (position < last)
			{
				// Reads characters in pairs: a plain character followed by another plain one
				// consumes both, so the loop advances by two.
				current = source[position++];
				next = source[position];
				if (current != '&')
				{
					AppendChar(current);
					if (next != '&')
					{
						AppendChar(next);
						position++;
					}
					continue;
				}
				// Skips past the code character after '&', so position now points at any argument,
				// such as font-size digits.
				position++;
				if (next != '"')
				{
					switch (next)
					{
						case 'A':
							FlushText(true);
							AddField(HFFieldType.SheetName);
							break;
						case 'B':
							FlushText(true);
							// Bold, italic and strikeout are toggled with XOR, so a second "&B"
							// turns bold off again.
							style.SetFontStyle(style.GetFontStyle() ^ FontStyle.Bold);
							break;
						case 'D':
							FlushText(true);
							AddField(HFFieldType.Date);
							break;
						case 'E':
							FlushText(true);
							style.SetUnderline(style.GetUnderline() == FontUnderlineType.Double ? FontUnderlineType.None : FontUnderlineType.Double);
							break;
						case 'F':
							FlushText(true);
							AddField(HFFieldType.FileName);
							break;
						case 'G':
							FlushText(true);
							AddField(HFFieldType.NumberOfPages);
							break;
						case 'I':
							FlushText(true);
							style.SetFontStyle(style.GetFontStyle() ^ FontStyle.Italic);
							break;
						case 'K':
							FlushText(true);
							// Takes exactly six characters after "&K" as the name; if fewer
							// remain, jumps to the end, which stops the loop.
							if (position + 6 <= source.Length)
							{
								style.set_Name(source.Substring(position, 6));
								position += 6;
							}
							else
							{
								position = source.Length;
							}
							break;
						case 'N':
							FlushText(true);
							AddField(HFFieldType.NumberOfPages);
							break;
						case 'P':
							FlushText(true);
							AddField(HFFieldType.PageNumber);
							break;
						case 'S':
							FlushText(true);
							style.SetFontStyle(style.GetFontStyle() ^ FontStyle.Strikeout);
							break;
						case 'T':
							FlushText(true);
							AddField(HFFieldType.Time);
							break;
						case 'U':
							FlushText(true);
							style.SetUnderline(style.GetUnderline() == FontUnderlineType.Single ? FontUnderlineType.None : FontUnderlineType.Single);
							break;
						case 'X':
							FlushText(true);
							// Superscript and subscript are kept mutually exclusive: turning one
							// on clears the other.
							style.SetSubscript(false);
							style.SetSuperscript(!style.IsSuperscript());
							break;
						case 'Y':
							FlushText(true);
							style.SetSuperscript(false);
							style.SetSubscript(!style.IsSubscript());
							break;
						case 'Z':
							FlushText(true);
							AddField(HFFieldType.FilePath);
							break;
						default:
							// An unknown non-digit code is kept as literal text, so "&&" yields a
							// single '&'.
							if (next < '0' || next > '9')
							{
								AppendChar(next);
								continue;
							}
							// Builds the size from consecutive digits: for "&14Hi", '1' gives 1,
							// then '2'… here '4' gives 1*10+4 = 14, and "Hi" becomes text in size
							// 14.
							fontSize = next - 48;
							while (position < last)
							{
								digit = source[position];
								if (digit < '0' || digit > '9')
								{
									break;
								}
								fontSize = fontSize * 10 + digit - 48;
								position++;
							}
							FlushText(true);
							style.SetFontSize((float)fontSize);
							break;
					}
					continue;
				}
				FlushText(true);
				// A quoted font name runs from after '"' to the next '"'; with no closing quote,
				// position jumps to last and parsing ends.
				closingQuote = source.IndexOf('"', position);
				if (closingQuote != -1)
				{
					fontName = source.Substring(position, closingQuote - position);
					style.SetFontName(fontName);
					commaIndex = fontName.LastIndexOf(',');
					if (commaIndex != -1)
					{
						foreach (KeyValuePair<FontStyle, string> suffix in fontStyleSuffixes)
						{
							if (fontName.EndsWith(suffix.Value))
							{
								style.SetFontStyle(suffix.Key);
								style.SetFontName(fontName.Substring(0, fontName.Length - suffix.Value.Length));
								break;
							}
						}
					}
					position = closingQuote + 1;
				}
				else
				{
					position = last;
				}
			}
			// The last run can use the live style without a copy, since the style no longer
			// changes after this.
			FlushText(false);
			return elements;
		}

		/// <summary>
		/// Copying the style matters while parsing continues, because later codes change the shared
		/// style object. The buffer is cleared even when nothing was emitted.
		/// </summary>
		private void FlushText(bool cloneStyle)
		{
			if (text.Length > 0)
			{
				HeaderFooterField field = new HeaderFooterField();
				field.SetStyle(cloneStyle ? style.CloneStyle() : style);
				field.SetFieldType(HFFieldType.Text);
				field.SetText(text.ToString());
				elements.Add(field);
			}
			text.Length = 0;
		}

		private void AppendChar(char value)
		{
			text.Append(value);
		}

		private void AddField(HFFieldType fieldType)
		{
			HeaderFooterField field = new HeaderFooterField();
			field.SetStyle(style.CloneStyle());
			field.SetFieldType(fieldType);
			// When no value is supplied for the field type, the field is added with its text left
			// unset.
			if (fieldValues != null && fieldValues.ContainsKey(fieldType))
			{
				field.SetText(fieldValues[fieldType]);
			}

			elements.Add(field);
		}

		internal static HeaderFooterSection Create(string format, Dictionary<HFFieldType, string> values)
		{
			HeaderFooterSection.HeaderFooterParser parser = new HeaderFooterSection.HeaderFooterParser(format, values);
			parser.Parse();
			HeaderFooterSection section = new HeaderFooterSection();
			section.SetElements(parser.Parse());
			return section;
		}
	}
}
