/*
 * Splits a string containing '&' codes into an ordered list of runs. A run is literal text, a
 * field placeholder such as sheet name, date, page number or file path, or carries a font change
 * that applies to runs added after it. ParseRuns walks the string once and flushes pending text
 * before each code, and ApplyFontName handles the quoted font-name code.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
using Color = System.Drawing.Color;

internal class RichTextRun
{
	private OutlineLevel kind;
	/// <summary>
	/// Several runs may share one FontInfo2 instance: in "&amp;Bx&amp;Py" the text x, the
	/// page-number field and y all hold the same bold font.
	/// </summary>
	internal FontInfo2 Formatting;
	private string text;

	public OutlineLevel Kind
	{
		get
		{
			return kind;
		}
	}

	public FontInfo2 Style
	{
		get
		{
			return Formatting;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
	}

	internal RichTextRun(OutlineLevel kind, FontInfo2 formatting, string text)
	{
		this.kind = kind;
		Formatting = formatting;
		this.text = text;
	}

	/// <summary>
	/// Returns null for null or empty input; startIndex marks where pending literal text begins.
	/// </summary>
	internal static ArrayList ParseRuns(Workbook2 workbook, string text)
	{
		ArrayList list;
		int i;
		FontInfo2 formatting = null;
		int startIndex = 0;
		bool fontCreated = false;
		int keyIndex = 3;
		if (text == null || text == "")
		{
			return null;
		}
		list = new ArrayList();
		i = 0;
		while (i < text.Length)
		{
			if (text[i] != '&')
			{
				fontCreated = false;
				i++;
				continue;
			}
			// A lone trailing '&' is not a code and ends up in the final text run.
			if (i + 1 >= text.Length)
			{
				i++;
				continue;
			}
			char next = text[i + 1];
			bool isCode;
			bool isFormatCode;
			switch (next)
			{
			case '"':
			case '1':
			case '2':
			case '3':
			case '4':
			case '5':
			case '6':
			case '7':
			case '8':
			case '9':
			case 'B':
			case 'E':
			case 'I':
			case 'K':
			case 'S':
			case 'U':
			case 'X':
			case 'Y':
				isCode = true;
				isFormatCode = true;
				break;
			case '&':
			case 'A':
			case 'D':
			case 'F':
			case 'G':
			case 'N':
			case 'P':
			case 'T':
			case 'Z':
				isCode = true;
				isFormatCode = false;
				fontCreated = false;
				break;
			default:
				isCode = false;
				isFormatCode = false;
				fontCreated = false;
				break;
			}
			i++;
			if (!isCode)
			{
				if (i - 1 > startIndex)
				{
					list.Add(new RichTextRun(OutlineLevel.Text, formatting, text.Substring(startIndex, i - 1 - startIndex)));
					i++;
					startIndex = i;
				}
				i++;
				continue;
			}
			if (i - 1 > startIndex)
			{
				list.Add(new RichTextRun(OutlineLevel.Text, formatting, text.Substring(startIndex, i - 1 - startIndex)));
			}
			if (isFormatCode)
			{
				// A fresh copy of the workbook default is made when text or a field came since the
				// last format code, so styles do not carry across text: in "&Bab&Icd" ab is bold
				// and cd is italic only, and ab keeps its own font object.
				if (formatting == null || !fontCreated)
				{
					formatting = new FontInfo2(workbook.Sheets(), null, false);
					formatting.CopyFrom(workbook.Sheets().rid());
				}
				// Back-to-back format codes such as "&B&I" keep this flag set and so combine on
				// one font.
				fontCreated = true;
			}
			if (next == '"')
			{
				i++;
				startIndex = i;
				while (i < text.Length && text[i] != '"')
				{
					i++;
				}
				ApplyFontName(formatting, text.Substring(startIndex, i - startIndex));
			}
			else if (next != '&')
			{
				switch (next)
				{
				case 'A':
					list.Add(new RichTextRun(OutlineLevel.SheetName, formatting, null));
					break;
				case 'B':
					formatting.SetIsBold(true);
					break;
				case 'D':
					list.Add(new RichTextRun(OutlineLevel.Date, formatting, null));
					break;
				case 'E':
					formatting.SetUnderlineKind(MellaRio.FontUnderlineType.Double);
					break;
				case 'F':
					list.Add(new RichTextRun(OutlineLevel.FileName, formatting, null));
					break;
				case 'G':
					list.Add(new RichTextRun(OutlineLevel.Picture, formatting, null));
					break;
				case 'I':
					formatting.SetIsItalic(true);
					break;
				case 'K':
					// Six hex digits follow K as red, green, blue, so "&KFF0000" gives red; a pair
					// that fails to parse is ignored, but all six characters are still consumed,
					// leaving i on the last one.
					if (i + 6 >= text.Length)
					{
						throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", keyIndex));
					}
					try
					{
						int red = int.Parse(text.Substring(i + 1, 2), System.Globalization.NumberStyles.HexNumber);
						int green = int.Parse(text.Substring(i + 3, 2), System.Globalization.NumberStyles.HexNumber);
						int blue = int.Parse(text.Substring(i + 5, 2), System.Globalization.NumberStyles.HexNumber);
						formatting.SetColor(Color.FromArgb(red, green, blue));
					}
					catch
					{
					}
					i += 6;
					break;
				case 'N':
					list.Add(new RichTextRun(OutlineLevel.PageCount, formatting, null));
					break;
				case 'P':
					list.Add(new RichTextRun(OutlineLevel.PageNumber, formatting, null));
					break;
				case 'S':
					formatting.SetIsStrikeout(true);
					break;
				case 'T':
					list.Add(new RichTextRun(OutlineLevel.Time, formatting, null));
					break;
				case 'U':
					formatting.SetUnderlineKind(MellaRio.FontUnderlineType.Single);
					break;
				case 'X':
					formatting.IsSuperscript(true);
					break;
				case 'Y':
					formatting.IsSubscript(true);
					break;
				case 'Z':
					list.Add(new RichTextRun(OutlineLevel.FilePath, formatting, null));
					break;
				default:
					// A digit starts a font size: digits are read greedily, so "&12" sets size 12,
					// and i steps back to the last digit.
					startIndex = i;
					i++;
					while (i < text.Length && char.IsDigit(text[i]))
					{
						i++;
					}
					formatting.SetIntegerSize(int.Parse(text.Substring(startIndex, i - startIndex)));
					i--;
					break;
				}
			}
			// i now sits on the code's last character; only for "&&" is that an '&', which is kept
			// as literal text, so "a&&b" gives runs "a" and "&b".
			if (text[i] == '&')
			{
				startIndex = i;
			}
			else
			{
				startIndex = i + 1;
			}
			i++;
		}
		if (i > startIndex && startIndex < text.Length)
		{
			list.Add(new RichTextRun(OutlineLevel.Text, formatting, text.Substring(startIndex, i - startIndex)));
		}
		return list;
	}

	/// <summary>
	/// Sets the name to the text before the first comma, or to the whole spec when there is none.
	/// Each space-separated word after the comma is compared with lookup strings that turn bold on,
	/// turn italic on, or turn both off.
	/// </summary>
	private static void ApplyFontName(FontInfo2 font, string fontSpec)
	{
		int keyIndex = 5;
		int comma = fontSpec.IndexOf(',');
		if (comma == -1)
		{
			font.SetName(fontSpec);
			return;
		}
		font.SetName(fontSpec.Substring(0, comma));
		fontSpec = fontSpec.Substring(comma + 1);
		string[] parts = fontSpec.Split(new char[] { ' ' });
		for (int k = 0; k < parts.Length; k++)
		{
			string part = parts[k];
			if (part == null)
			{
				continue;
			}
			if (part == RecordTableEnumerator.b("", keyIndex) || part == RecordTableEnumerator.b("", keyIndex))
			{
				font.SetIsBold(true);
			}
			else if (part == RecordTableEnumerator.b("", keyIndex) || part == RecordTableEnumerator.b("", keyIndex))
			{
				font.SetIsItalic(true);
			}
			else if (part == RecordTableEnumerator.b("", keyIndex) || part == RecordTableEnumerator.b("", keyIndex))
			{
				font.SetIsItalic(false);
				font.SetIsBold(false);
			}
		}
	}
}
