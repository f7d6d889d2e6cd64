/*
 * Turns paragraph list formatting into XML output. A list item gets its number from the counters,
 * opens an element, writes a style attribute, then a child holding the bullet, numeral or
 * bjp-built text, then an indent child. bulletSymbolUsed and bulletText are set by
 * CaptureBulletText or WriteListNumberElement and then read by WriteListLevelElement. Style
 * strings are ';'-separated entries that ApplyNumberTemplate merges and ReplaceKeyedValues strips.
 * Bookmark and field writers may leave an element open and set flags such as elementOpen,
 * inFieldResult or fieldResultOpen for later writers.
 */
using System;

internal partial class DocumentXmlWriter
{
	private string WriteListItemPrefix(WelriTec.Formatting.ListFormat listFormat, WelriTec.Documents.Paragraph paragraph, string style)
	{
		string text = null;
		// The incoming style value is discarded and rebuilt from the paragraph format, then the
		// break-mark character format is appended.
		style = BuildParagraphAttributes(paragraph, paragraph.Format, true, isBackgroundSet, listFormat);
		if (paragraph.BreakCharacterFormat != null)
		{
			style += GetCharacterFormatText(paragraph.BreakCharacterFormat);
		}
		if (listFormat != null && listFormat.CurrentListLevel != null)
		{
			text = GetCharacterFormatText(listFormat.CurrentListLevel.CharacterFormat);
		}
		// text stays null when there is no list or no current level, and the style is then
		// returned without template merging.
		if (text != null)
		{
			style = ApplyNumberTemplate(text, style);
		}
		return style;
	}

	/// <summary>
	/// Merges each name/value entry of template into style: an entry whose name already occurs has
	/// its value replaced, and a missing one is appended.
	/// </summary>
	private string ApplyNumberTemplate(string template, string style)
	{
		int stringKey = 2;
		bool found = false;
		string[] array = style.Split(';');
		string[] array2 = template.Split(';');
		foreach (string item in array2)
		{
			found = false;
			if (item.Length <= 0)
			{
				continue;
			}
			// Each nonempty template item must contain the separator that b returns for key 2, or
			// IndexOf gives -1 and Substring throws ArgumentOutOfRangeException.
			int length = item.IndexOf(WelriTec.BookmarkStart.b("", stringKey));
			string name = item.Substring(0, length);
			string val = item.Substring(length + 1);
			foreach (string text2 in array)
			{
				// Contains matches the name anywhere in the entry. With S as the separator, style
				// "aS1;bS2;" and template "bS3" give name "b" and val "3"; only "bS2" matches,
				// text3 is "2", and style becomes "aS1;bS3;".
				if (text2.Contains(name))
				{
					found = true;
					int index = text2.IndexOf(WelriTec.BookmarkStart.b("", stringKey));
					string text3 = text2.Substring(index + 1);
					string text4 = text2.Replace(text3, val);
					style = style.Replace(text2, text4);
				}
			}
			// Not found: append name, separator, value and the key 2 string again as a new entry.
			if (!found)
			{
				string[] parts = new string[5]
				{
					style,
					name,
					WelriTec.BookmarkStart.b("", stringKey),
					val,
					WelriTec.BookmarkStart.b("", stringKey)
				};
				style = string.Concat(parts);
			}
		}
		return style;
	}

	/// <summary>
	/// Removes from style every match built from the entries of the style exported under key. A
	/// null, empty or unknown key returns style unchanged.
	/// </summary>
	private string ReplaceKeyedValues(string key, string style)
	{
		int stringKey = 18;
		if (string.IsNullOrEmpty(key))
		{
			return style;
		}
		if (!exportedStyles.ContainsKey(key))
		{
			return style;
		}
		string[] array = exportedStyles[key].Split(';');
		foreach (string text in array)
		{
			string[] parts = new string[5]
			{
				WelriTec.BookmarkStart.b("", stringKey),
				text,
				WelriTec.BookmarkStart.b("", stringKey),
				text,
				WelriTec.BookmarkStart.b("", stringKey)
			};
			// The entry goes into the pattern as is, so regex metacharacters in it keep their
			// regex meaning.
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(string.Concat(parts));
			// The regex is built for every entry, but empty entries and an empty style are skipped
			// here.
			if (text.Length > 0 && style.Length > 0 && regex.IsMatch(style))
			{
				style = regex.Replace(style, string.Empty);
			}
		}
		return style;
	}

	private void CaptureBulletText(WelriTec.Formatting.ListFormat listFormat, int number, WelriTec.Documents.Paragraph paragraph)
	{
		int stringKey = 19;
		// A negative listLevelIndex leaves bulletText and bulletSymbolUsed untouched.
		if (listLevelIndex < 0)
		{
			return;
		}
		if (listFormat.CurrentListLevel.PatternType == WelriTec.Documents.ListPatternType.Bullet && !string.IsNullOrEmpty(listFormat.CurrentListLevel.BulletCharacter))
		{
			bulletSymbolUsed = true;
			if (listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == WelriTec.BookmarkStart.b("", stringKey) || listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == WelriTec.BookmarkStart.b("", stringKey))
			{
				// The cast keeps only the low 8 bits of the first character. For example, U+F0B7
				// becomes 183, which is written wrapped in the key 19 strings instead of the
				// character itself.
				byte code = (byte)listFormat.CurrentListLevel.BulletCharacter[0];
				bulletText = WelriTec.BookmarkStart.b("", stringKey) + code.ToString() + WelriTec.BookmarkStart.b("", stringKey);
			}
			else
			{
				// Escaped here because WriteListLevelElement emits bulletText with WriteRaw.
				bulletText = System.Security.SecurityElement.Escape(listFormat.CurrentListLevel.BulletCharacter);
			}
			return;
		}
		// Numbered levels also set the flag, so WriteListLevelElement writes this bjp text instead
		// of a numeral.
		bulletSymbolUsed = true;
		bulletText = System.Security.SecurityElement.Escape(paragraph.Document.bjp(paragraph, listFormat, listFormat.CurrentListLevel));
	}

	/// <summary>
	/// Restart numbering resets counters with true. Otherwise level 0 resets them with false.
	/// Either way NextListNumber then supplies the value.
	/// </summary>
	private int GetListNumber(WelriTec.Formatting.ListFormat listFormat)
	{
		int result = 0;
		if (listFormat.IsRestartNumbering)
		{
			UpdateListCounters(listFormat, true);
		}
		else if (listFormat.ListLevelNumber == 0)
		{
			UpdateListCounters(listFormat, false);
		}
		result = NextListNumber(listFormat);
		return result;
	}

	private void WriteListNumberElement(WelriTec.Formatting.ListFormat listFormat, WelriTec.Documents.Paragraph paragraph, string style)
	{
		int stringKey = 3;
		// The number is taken before any output, so the counters advance even for levels later
		// written as bullets.
		int number = GetListNumber(listFormat);
		// This element is left open. Its end is not written here.
		xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey));
		style = BuildParagraphSpacingMarkup(paragraph, paragraph.Format, true, listFormat);
		// A prefix or suffix switches output to the escaped bjp text.
		if (!string.IsNullOrEmpty(listFormat.CurrentListLevel.NumberPrefix) || !string.IsNullOrEmpty(listFormat.CurrentListLevel.NumberSufix))
		{
			bulletSymbolUsed = true;
			bulletText = System.Security.SecurityElement.Escape(paragraph.Document.bjp(paragraph, listFormat, listFormat.CurrentListLevel));
		}
		// The attribute has to be written before WriteListLevelElement adds child content, since
		// an XmlWriter accepts attributes only before content.
		WriteStyleAttribute(paragraph, style);
		WriteListLevelElement(listFormat, number);
	}

	private void WriteListLevelElement(WelriTec.Formatting.ListFormat listFormat, int number)
	{
		int stringKey = 9;
		// The attribute is written even when the format text is empty.
		string val = GetCharacterFormatText(listFormat.CurrentListLevel.CharacterFormat);
		xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey));
		xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), val);
		if (listFormat.CurrentListLevel.PatternType == WelriTec.Documents.ListPatternType.Bullet && !string.IsNullOrEmpty(listFormat.CurrentListLevel.BulletCharacter))
		{
			if (listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == WelriTec.BookmarkStart.b("", stringKey) || listFormat.CurrentListLevel.CharacterFormat.FontName.ToLower() == WelriTec.BookmarkStart.b("", stringKey))
			{
				byte code = (byte)listFormat.CurrentListLevel.BulletCharacter[0];
				xmlWriter.WriteRaw(WelriTec.BookmarkStart.b("", stringKey) + code.ToString() + WelriTec.BookmarkStart.b("", stringKey));
			}
			else
			{
				xmlWriter.WriteString(listFormat.CurrentListLevel.BulletCharacter);
			}
		}
		else if (bulletSymbolUsed)
		{
			// bulletText is already escaped, so WriteRaw avoids escaping it a second time.
			xmlWriter.WriteRaw(bulletText);
		}
		else
		{
			string text = FormatNumberByPattern(listFormat.CurrentListLevel.PatternType, number);
			xmlWriter.WriteRaw(text);
		}
		// The suffix is added only to plain numerals and bullets, not to text from bjp.
		if (!bulletSymbolUsed && listFormat.CurrentListLevel.NumberSufix != null)
		{
			xmlWriter.WriteString(listFormat.CurrentListLevel.NumberSufix.ToString());
		}
		xmlWriter.WriteEndElement();
		// The indent is written as a sibling after the list-level element closes.
		WriteIndentElement(listFormat);
	}

	private void WriteIndentElement(WelriTec.Formatting.ListFormat listFormat)
	{
		int stringKey = 12;
		int tabCount = 0;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// tabCount is the gap after the number, divided by 36 and rounded half to even.
		// TabSpaceAfter 90, TextPosition 18 and NumberPosition 0 give (90 - 18) / 36 = 2. A 1.5
		// result becomes 2, and 0.5 becomes 0.
		float textPosition = listFormat.CurrentListLevel.TextPosition;
		float numberEnd = listFormat.CurrentListLevel.TextPosition + listFormat.CurrentListLevel.NumberPosition;
		if (!(listFormat.CurrentListLevel.TabSpaceAfter <= 0f))
		{
			tabCount = (int)Math.Round((listFormat.CurrentListLevel.TabSpaceAfter - numberEnd) / 36.0);
		}
		else
		{
			tabCount = (int)Math.Round((textPosition - numberEnd) / 36.0);
		}
		xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey));
		stringBuilder.Append(WelriTec.BookmarkStart.b("", stringKey) + System.Xml.XmlConvert.ToString(Math.Round(0.5833333333333334, 2)) + WelriTec.BookmarkStart.b("", stringKey));
		stringBuilder.Append(WelriTec.BookmarkStart.b("", stringKey));
		xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), stringBuilder.ToString());
		// Each tab writes 22 copies of the key 12 string. A zero or negative count writes one copy
		// instead.
		if (tabCount > 0)
		{
			for (int i = 0; i < tabCount; i++)
			{
				for (int j = 0; j < 22; j++)
				{
					xmlWriter.WriteRaw(WelriTec.BookmarkStart.b("", stringKey));
				}
			}
		}
		else
		{
			xmlWriter.WriteRaw(WelriTec.BookmarkStart.b("", stringKey));
		}
		xmlWriter.WriteEndElement();
	}

	private string FormatNumberByPattern(WelriTec.Documents.ListPatternType patternType, int number)
	{
		string text = string.Empty;
		switch (patternType)
		{
		case WelriTec.Documents.ListPatternType.UpRoman:
			text = ToRomanNumeral(number).ToUpper();
			break;
		case WelriTec.Documents.ListPatternType.LowRoman:
			text = ToRomanNumeral(number).ToLower();
			break;
		case WelriTec.Documents.ListPatternType.UpLetter:
			// Numbers map to letters from 1 upward: 1 gives "A" (65) and 3 gives "C". LowLetter
			// does the same starting at 97.
			text = char.ConvertFromUtf32(65 + (number - 1));
			break;
		case WelriTec.Documents.ListPatternType.LowLetter:
			text = char.ConvertFromUtf32(97 + (number - 1));
			break;
		default:
			text = number.ToString();
			break;
		}
		return text;
	}

	/// <summary>
	/// Greedily subtracts 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4 and 1, appending one
	/// piece per subtraction. 14 appends the 10 piece, then the 4 piece. The first pass brings
	/// number to 0, which ends the outer loop, and 0 or less returns "".
	/// </summary>
	private string ToRomanNumeral(int number)
	{
		int stringKey = 1;
		string text = "";
		int pass = 0;
		while (pass < number)
		{
			while (number >= 1000)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 1000;
			}
			while (number >= 900)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 900;
			}
			while (number >= 500)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 500;
			}
			while (number >= 400)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 400;
			}
			while (number >= 100)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 100;
			}
			while (number >= 90)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 90;
			}
			while (number >= 50)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 50;
			}
			while (number >= 40)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 40;
			}
			while (number >= 10)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 10;
			}
			while (number >= 9)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 9;
			}
			while (number >= 5)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 5;
			}
			while (number >= 4)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number -= 4;
			}
			while (number >= 1)
			{
				text += WelriTec.BookmarkStart.b("", stringKey);
				number--;
			}
			pass++;
		}
		return text;
	}

	private string GetListItemText(WelriTec.Formatting.ListFormat listFormat, int number)
	{
		// The level API takes a zero-based index, hence number - 1.
		return listFormat.CurrentListLevel.GetListItemText(number - 1, listFormat.ListType);
	}

	private void WriteBookmarkStart(WelriTec.BookmarkStart bookmark)
	{
		int stringKey = 15;
		xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey));
		xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), bookmark.Name);
		// In body-only output the element is closed at once. Otherwise the previous elementOpen
		// value is pushed and the element stays open.
		if (IsBodyOnly())
		{
			xmlWriter.WriteEndElement();
			return;
		}
		elementStates.Push(elementOpen);
		elementOpen = true;
	}

	private void WriteField(WelriTec.Fields.Field field)
	{
		int stringKey = 19;
		WelriTec.FieldType type = field.Type;
		// An IF field writes nothing and only sets fieldResultOpen.
		if (type == WelriTec.FieldType.FieldIf)
		{
			fieldResultOpen = true;
			return;
		}
		if (type == WelriTec.FieldType.FieldMergeField)
		{
			xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey));
			string val = GetCharacterFormatText(field.CharacterFormat);
			// The attribute is skipped when the character format yields no text, but the field
			// value is always written.
			if (val.Length > 0)
			{
				xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), val);
			}
			xmlWriter.WriteString(field.Value);
			xmlWriter.WriteEndElement();
			return;
		}
		// Any other non-hyperlink field writes nothing here. It sets inStructuredSection and
		// pushes true onto fieldStates.
		if (type != WelriTec.FieldType.FieldHyperlink)
		{
			inStructuredSection = true;
			fieldStates.Push(true);
			return;
		}
		WelriTec.Hyperlink hyperlink = new WelriTec.Hyperlink(field);
		WriteHyperlink(hyperlink);
		// After WriteHyperlink, body-only output closes an element right away. Otherwise
		// inFieldResult marks the field result as being written.
		if (IsBodyOnly())
		{
			xmlWriter.WriteEndElement();
			return;
		}
		inFieldResult = true;
	}
}
