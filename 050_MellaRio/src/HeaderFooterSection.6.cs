/*
 * Turns one header or footer format string into a list of styled text runs plus an optional image.
 * Create trims the string and hands it to the nested parser, which walks it in one pass. Plain
 * characters collect in a buffer, and each ampersand code changes the current style, adds a field
 * run whose value comes from the supplied dictionary, or sets the font. Buffered text is flushed
 * as a run before every code, with a copy of the style then in effect, so later style changes
 * never alter earlier runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;

internal class HeaderFooterSection : SectionBase
{
	private List<HeaderFooterElement> elements;
	private Image image;

	private HeaderFooterSection()
	{ }

	internal List<HeaderFooterElement> GetElements()
	{
		return this.elements;
	}

	private void SetElements(List<HeaderFooterElement> arg)
	{
		this.elements = arg;
	}

	internal Image GetImage()
	{
		return this.image;
	}

	private void SetImage(Image arg)
	{
		this.image = arg;
	}

	internal static HeaderFooterSection Create(string content, Image image, Dictionary<HFFieldType, string> ext)
	{
		// Null, empty or all-whitespace content yields null, and the image is then dropped too.
		if (!string.IsNullOrEmpty(content))
		{
			if ((content = content.Trim()).Length > 0)
			{
				HeaderFooterSection result = HeaderFooterParser.Parse(content, ext);
				result.SetImage(image);
				return result;
			}
		}
		return null;
	}

	private class HeaderFooterParser
	{
		private static Dictionary<FontStyle, string> fontStyleSuffixes;

		private string content;

		private Dictionary<HFFieldType, string> fieldValues;

		private StringBuilder textBuffer;

		private NamedStyle currentStyle;

		private List<HeaderFooterElement> elements;

		private HeaderFooterParser(string content, Dictionary<HFFieldType, string> ext)
		{
			this.content = content;
			fieldValues = ext;
		}

		private List<HeaderFooterElement> ParseElements()
		{
			elements = new List<HeaderFooterElement>();
			currentStyle = new NamedStyle();
			textBuffer = new StringBuilder();
			int position = 0;
			// The loop stops one short of the end because each step peeks at the following
			// character; a single unread last character is handled after the loop.
			int end = content.Length - 1;
			char current = '\0';
			int specialPosition = 0;
			string value = null;
			while (position < end)
			{
				current = content[position++];
				char next = content[position];
				switch (current)
				{
					case '&':
						position++;
						switch (next)
						{
							case '"':
								{
									FlushText(true);
									specialPosition = content.IndexOf('"', position);
									// Without a closing quote, position jumps to the end and the
									// rest of the content is dropped.
									if (specialPosition != -1)
									{
										value = content.Substring(position, specialPosition - position);
										currentStyle.SetValue(value);
										int commaPos = value.LastIndexOf(',');
										// When the value has a comma and ends with one of the
										// suffixes, the first matching entry replaces the style
										// and the suffix is cut from the font value; here the
										// style is set, not toggled.
										if (commaPos != -1)
										{
											foreach (KeyValuePair<FontStyle, string> tmp in fontStyleSuffixes)
											{
												if (value.EndsWith(tmp.Value))
												{
													currentStyle.SetStyle(tmp.Key);
													currentStyle.SetValue(value.Substring(0, value.Length - tmp.Value.Length));
													break;
												}
											}
										}
										position = specialPosition + 1;
									}
									else
										position = content.Length;
									break;
								}
							case 'A':
								{
									FlushText(true);
									AddField(HFFieldType.SheetName);
									break;
								}
							case 'B':
								{
									FlushText(true);
									// XOR toggles bold, so a second &B turns it off; italic and
									// strikeout work the same way.
									currentStyle.SetStyle(currentStyle.Style ^ FontStyle.Bold);
									break;
								}
							case 'D':
								{
									FlushText(true);
									AddField(HFFieldType.Date);
									break;
								}
							case 'T':
								{
									FlushText(true);
									AddField(HFFieldType.Time);
									break;
								}
							case 'U':
								{
									FlushText(true);
									// &U and &E toggle single and double underline; choosing one
									// while the other is on switches to it.
									currentStyle.SetUnderline(currentStyle.Underline == FontUnderlineType.Single ? FontUnderlineType.None : FontUnderlineType.Single);
									break;
								}
							case 'E':
								{
									FlushText(true);
									currentStyle.SetUnderline(currentStyle.Underline == FontUnderlineType.Double ? FontUnderlineType.None : FontUnderlineType.Double);
									break;
								}
							case 'F':
								{
									FlushText(true);
									AddField(HFFieldType.FileName);
									break;
								}
							case 'G':
								{
									FlushText(true);
									AddField(HFFieldType.NumberOfPages);
									break;
								}
							case 'I':
								{
									FlushText(true);
									currentStyle.SetStyle(currentStyle.Style ^ FontStyle.Italic);
									break;
								}
							case 'K':
								{
									FlushText(true);
									// Takes exactly the six characters after &K; with fewer left,
									// the rest of the content is dropped.
									if (position + 6 <= content.Length)
									{
										currentStyle.Name(content.Substring(position, 6));
										position += 6;
									}
									else
										position = content.Length;
									break;
								}
							case 'N':
								{
									FlushText(true);
									AddField(HFFieldType.NumberOfPages);
									break;
								}
							case 'P':
								{
									FlushText(true);
									AddField(HFFieldType.PageNumber);
									break;
								}
							case 'S':
								{
									FlushText(true);
									currentStyle.SetStyle(currentStyle.Style ^ FontStyle.Strikeout);
									break;
								}
							case 'X':
								{
									FlushText(true);
									// Subscript and superscript exclude each other: turning one on
									// clears the other.
									currentStyle.SetSuperScript(false);
									currentStyle.SetSubScript(!currentStyle.SubScript);
									break;
								}
							case 'Y':
								{
									FlushText(true);
									currentStyle.SetSubScript(false);
									currentStyle.SetSuperScript(!currentStyle.SuperScript);
									break;
								}
							case 'Z':
								{
									FlushText(true);
									AddField(HFFieldType.FilePath);
									break;
								}
							default:
								{
									// One or two digits set the font size, so &12 gives 12 while
									// &123 gives 12 followed by the text 3; any other character
									// after & is kept as text, so && yields a literal ampersand.
									if (next >= '0' && next <= '9')
									{
										int size = next - '0';
										if (position < content.Length && content[position] >= '0' && content[position] <= '9')
										{
											size = size * 10 + content[position] - '0';
											position++;
										}
										FlushText(true);
										currentStyle.SetSize(size);
									}
									else
										AppendChar(next);
									break;
								}
						}
						break;
					default:
						{
							AppendChar(current);
							// Plain characters are taken two at a time unless the second is an
							// ampersand, which must start the next step: a&B appends a, and the
							// next step reads &B.
							if (next != '&')
							{
								AppendChar(next);
								position++;
							}
							break;
						}
				}
			}
			// Adds the one character left when the loop stops exactly at end; a trailing lone
			// ampersand is dropped, so x& yields only x.
			if (position == end && content[position] != '&')
				AppendChar(content[position]);
			// The last run may share currentStyle without cloning, since no style change follows
			// it.
			FlushText(false);
			return elements;
		}

		private void FlushText(bool colorSetted)
		{
			if (textBuffer.Length > 0)
			{
				TextRun run = new TextRun();
				run.SetStyle(colorSetted ? currentStyle.CloneStyle() : currentStyle);
				run.SetFieldType(HFFieldType.Text);
				run.SetValue(textBuffer.ToString());
				elements.Add(run);
				textBuffer.Length = 0;
			}
		}

		private void AppendChar(char currentChar)
		{
			textBuffer.Append(currentChar);
		}

		private void AddField(HFFieldType type)
		{
			TextRun field = new TextRun();
			// Cloned so that later style codes don't change this field's style.
			field.SetStyle(currentStyle.CloneStyle());
			field.SetFieldType(type);
			// The field run is added even without a value; the dictionary from CreateFromWorksheet
			// has no page number or page count entries, and no file name or path when the workbook
			// has none.
			if ((fieldValues != null) && fieldValues.ContainsKey(type))
			{
				field.SetValue(fieldValues[type]);
			}
			elements.Add(field);
		}

		internal static HeaderFooterSection Parse(string content, Dictionary<HFFieldType, string> ext)
		{
			HeaderFooterParser formatParser = new HeaderFooterParser(content, ext);
			formatParser.ParseElements();
			// Each ParseElements call rebuilds the list, style and buffer from scratch, so the
			// result holds only the list from this second call.
			HeaderFooterSection result = new HeaderFooterSection();
			result.SetElements(formatParser.ParseElements());
			return result;
		}

		static HeaderFooterParser()
		{
			fontStyleSuffixes = new Dictionary<FontStyle, string>()
			{
				{ FontStyle.Regular, " " },
				{ FontStyle.Italic, " Italic" },
				{ FontStyle.Bold, " Bold" },
				{ FontStyle.Bold | FontStyle.Italic, " Bold Italic"}
			};
		}
	}
}
