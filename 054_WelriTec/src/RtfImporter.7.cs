/*
 * Turns the field instruction gathered while reading RTF into content on the current paragraph.
 * ApplyFieldCode takes the trimmed pending run text as the instruction, reads its upper-case
 * prefix as a keyword, and maps that keyword through a shared, lazily built table to a case index.
 * Most indexes append a generic field of a fixed FieldType, with the body text as its result.
 * Other indexes hand off to hyperlink or merge-field helpers, build a symbol, build a checkbox,
 * text or drop-down form field from the state held in TextSink, or insert a picture. Only the
 * generic-field cases, unknown keywords included, reach the shared finishing steps that set the
 * code, the formatting string and the character format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfImporter : IDisposable
{
	/// <summary>
	/// PendingRunText and BodyText are each read once at the start, so both must already hold the
	/// instruction and result text. CurrentFormat and TextSink are used as they stand at call time.
	/// </summary>
	private void ApplyFieldCode()
	{
		// Trimming makes the keyword prefix and the fixed offset 6 used later count from the first
		// non-space character.
		string code = this.PendingRunText.Trim();
		string text = this.BodyText;
		IField field = null;
		// A null keyword leaves index at -1, so the switch falls to default and appends a
		// FieldUnknown field.
		string value = this.ExtractUpperPrefix(code);
		int index = -1;
		if (value != null)
		{
			// The table is static, so it is built on the first call and reused by every later
			// call. Its 25 entries map to the switch cases 0 to 24.
			if (AlignmentLookup.FieldIndexes == null)
			{
				Dictionary<string, int> indexes = new Dictionary<string, int>(25);
				indexes.Add(ClipboardData.b("", 17), 0);
				indexes.Add(ClipboardData.b("", 17), 1);
				indexes.Add(ClipboardData.b("", 17), 2);
				indexes.Add(ClipboardData.b("", 17), 3);
				indexes.Add(ClipboardData.b("", 17), 4);
				indexes.Add(ClipboardData.b("", 17), 5);
				indexes.Add(ClipboardData.b("", 17), 6);
				indexes.Add(ClipboardData.b("", 17), 7);
				indexes.Add(ClipboardData.b("", 17), 8);
				indexes.Add(ClipboardData.b("", 17), 9);
				indexes.Add(ClipboardData.b("", 17), 10);
				indexes.Add(ClipboardData.b("", 17), 11);
				indexes.Add(ClipboardData.b("", 17), 12);
				indexes.Add(ClipboardData.b("", 17), 13);
				indexes.Add(ClipboardData.b("", 17), 14);
				indexes.Add(ClipboardData.b("", 17), 15);
				indexes.Add(ClipboardData.b("", 17), 16);
				indexes.Add(ClipboardData.b("", 17), 17);
				indexes.Add(ClipboardData.b("", 17), 18);
				indexes.Add(ClipboardData.b("", 17), 19);
				indexes.Add(ClipboardData.b("", 17), 20);
				indexes.Add(ClipboardData.b("", 17), 21);
				indexes.Add(ClipboardData.b("", 17), 22);
				indexes.Add(ClipboardData.b("", 17), 23);
				indexes.Add(ClipboardData.b("", 17), 24);
				AlignmentLookup.FieldIndexes = indexes;
			}
			// TryGetValue sets index to 0 when the key is missing, which would select case 0, so
			// it is reset to -1 here.
			if (!AlignmentLookup.FieldIndexes.TryGetValue(value, out index))
			{
				index = -1;
			}
		}
		switch (index)
		{
		case 0:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldDocVariable);
			break;
		case 1:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldPage);
			break;
		case 2:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldNumPages);
			break;
		case 3:
			// The hyperlink and merge-field helpers build their own content. The field stays null,
			// so the method returns at the null check.
			this.AppendHyperlink(code, text);
			break;
		case 4:
			this.AppendMergeField(code, text);
			break;
		case 5:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldNext);
			break;
		case 6:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldNextIf);
			break;
		case 7:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldPrintDate);
			break;
		case 8:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldCreateDate);
			break;
		case 9:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldAuthor);
			break;
		case 10:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldComments);
			break;
		case 11:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldKeyWord);
			break;
		case 12:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldAutoNum);
			break;
		case 13:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldNumWords);
			break;
		case 14:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldInfo);
			break;
		case 15:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldAutoText);
			break;
		case 16:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldSaveDate);
			break;
		case 17:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldIf);
			break;
		case 18:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldData);
			break;
		case 19:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldTime);
			break;
		case 20:
		{
			// These insertions add separators around marker tokens so that splitting on spaces
			// yields alternating name and value tokens. This one inserts at offset 6 when the
			// character there is not whitespace.
			if (code.Contains(ClipboardData.b("", 17)) && code.Length > 6 && !char.IsWhiteSpace(code, 6))
			{
				code = code.Insert(6, ClipboardData.b("", 17));
			}
			if (code.Contains(ClipboardData.b("", 17)))
			{
				int position = code.IndexOf(ClipboardData.b("", 17));
				// Inserting before the token shifts it, so its position is searched again before
				// the check that follows its two characters.
				if (position > 1 && !char.IsWhiteSpace(code, position - 1))
				{
					code = code.Insert(position, ClipboardData.b("", 17));
				}
				position = code.IndexOf(ClipboardData.b("", 17));
				if (!char.IsWhiteSpace(code, position + 2))
				{
					code = code.Insert(position + 2, ClipboardData.b("", 17));
				}
			}
			if (code.Contains(ClipboardData.b("", 17)))
			{
				int position = code.IndexOf(ClipboardData.b("", 17));
				if (position > 1 && !char.IsWhiteSpace(code, position - 1))
				{
					code = code.Insert(position, ClipboardData.b("", 17));
				}
				position = code.IndexOf(ClipboardData.b("", 17));
				if (!char.IsWhiteSpace(code, position + 2))
				{
					code = code.Insert(position + 2, ClipboardData.b("", 17));
				}
			}
			string[] parts = code.Split(new char[]
			{
				' '
			}, StringSplitOptions.RemoveEmptyEntries);
			Symbol symbol = null;
			int nameIndex = 0;
			int valueIndex = 1;
			// Tokens are read in pairs (0,1), (2,3) and so on. With 5 tokens, only pairs (0,1) and
			// (2,3) are used, and token 4 is ignored.
			while (valueIndex < parts.Length)
			{
				if (parts[nameIndex] == ClipboardData.b("", 17))
				{
					// Convert.ToByte throws for a value that is not numeric or is above 255.
					symbol = this.GetCurrentParagraph().AppendSymbol(Convert.ToByte(parts[valueIndex]));
				}
				// The font and size pairs take effect only after a symbol exists, so any such pair
				// that comes before the character-code pair is skipped.
				if (parts[nameIndex] == ClipboardData.b("", 17) && symbol != null)
				{
					symbol.FontName = parts[valueIndex].Replace(ClipboardData.b("", 17), string.Empty);
				}
				if (parts[nameIndex] == ClipboardData.b("", 17) && symbol != null)
				{
					symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], NumberStyles.Float);
				}
				// A single token that carries the font name between its start and end marks. The
				// marks are stripped, and the following token is read as the size.
				if (parts[nameIndex].StartsWith(ClipboardData.b("", 17)) && parts[nameIndex].EndsWith(ClipboardData.b("", 17)) && symbol != null)
				{
					symbol.FontName = parts[nameIndex].Replace(ClipboardData.b("", 17), string.Empty);
					symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], NumberStyles.Float);
				}
				nameIndex += 2;
				valueIndex += 2;
			}
			this.ApplyCharacterFormat(symbol.CharacterFormat, this.CurrentFormat);
			// Copying FontName after ApplyCharacterFormat makes the symbol's own font override
			// whatever CurrentFormat set.
			symbol.CharacterFormat.FontName = symbol.FontName;
			break;
		}
		case 21:
		{
			// A BookmarkStart at the end of the paragraph is dropped so it does not sit just
			// before the new form field.
			if (this.GetCurrentParagraph().ChildObjects.LastItem is BookmarkStart)
			{
				this.GetCurrentParagraph().ChildObjects.RemoveAt(this.GetCurrentParagraph().ChildObjects.Count - 1);
			}
			// A null or already-used name gets a counter value appended, and the counter is then
			// incremented. For example, with SectionCount at 3, the name "X" becomes "X3" and a
			// null name becomes "3". The new name is not checked again.
			if (this.TextSink.Name() == null || this.document.Bookmarks[this.TextSink.Name()] != null)
			{
				this.TextSink.Name(this.TextSink.Name() + (this.SectionCount++).ToString());
			}
			CheckBoxFormField checkBox = this.GetCurrentParagraph().AppendCheckBox(this.TextSink.Name(), false);
			this.ApplyCharacterFormat(checkBox.CharacterFormat, this.CurrentFormat);
			this.ApplyFormField(checkBox);
			this.ApplyCheckBox(checkBox);
			break;
		}
		case 22:
		{
			if (this.GetCurrentParagraph().ChildObjects.LastItem is BookmarkStart)
			{
				this.GetCurrentParagraph().ChildObjects.RemoveAt(this.GetCurrentParagraph().ChildObjects.Count - 1);
			}
			if (this.TextSink.Name() == null || this.document.Bookmarks[this.TextSink.Name()] != null)
			{
				// Text fields draw their suffix from PageCount, separately from the counters used
				// by checkboxes and drop-downs.
				this.TextSink.Name(this.TextSink.Name() + (this.PageCount++).ToString());
			}
			Paragraph paragraph = this.GetCurrentParagraph();
			string name = this.TextSink.Name();
			string defaultText = (this.TextSink.Format() != null) ? this.TextSink.Format() : ClipboardData.b("", 17);
			TextFormField textField = paragraph.AppendTextFormField(name, defaultText);
			// A non-empty body text replaces the default text shown in the field.
			if (text != null && text != string.Empty)
			{
				textField.TextRange.Text = text;
			}
			this.ApplyCharacterFormat(textField.TextRange.CharacterFormat, this.CurrentFormat);
			this.ApplyFormField(textField);
			this.ApplyTextField(textField);
			break;
		}
		case 23:
		{
			if (this.GetCurrentParagraph().ChildObjects.LastItem is BookmarkStart)
			{
				this.GetCurrentParagraph().ChildObjects.RemoveAt(this.GetCurrentParagraph().ChildObjects.Count - 1);
			}
			if (this.TextSink.Name() == null || this.document.Bookmarks[this.TextSink.Name()] != null)
			{
				this.TextSink.Name(this.TextSink.Name() + (this.ColumnCount++).ToString());
			}
			DropDownFormField dropDownFormField = this.GetCurrentParagraph().AppendDropDownFormField(this.TextSink.Name());
			for (int i = 0; i < this.TextSink.DropDownItems.Count; i++)
			{
				// Items with null or empty text are skipped, so the field can end up with fewer
				// items than TextSink holds.
				if (this.TextSink.DropDownItems[i].Text != null && this.TextSink.DropDownItems[i].Text != string.Empty)
				{
					dropDownFormField.DropDownItems.Add(this.TextSink.DropDownItems[i].Text);
				}
			}
			this.ApplyCharacterFormat(dropDownFormField.CharacterFormat, this.CurrentFormat);
			// The current format is applied both to the field and to its paragraph-item character
			// format.
			this.ApplyCharacterFormat(dropDownFormField.ParaItemCharFormat, this.CurrentFormat);
			this.ApplyFormField(dropDownFormField);
			this.ApplyDropDown(dropDownFormField);
			break;
		}
		case 24:
		{
			// Splitting on double quotes makes parts[1] the first quoted segment. For example, K
			// "a.png" x splits into K , a.png and x.
			string[] parts = code.Split(new char[]
			{
				'"'
			}, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length > 1)
			{
				string file;
				// A path that contains the marker is only normalised. Otherwise the path gets a
				// prefix and, if no such file exists, is tried again relative to the directory of
				// the document's file.
				if (parts[1].Contains(ClipboardData.b("", 17)))
				{
					file = this.NormalizePath(parts[1]);
				}
				else
				{
					file = ClipboardData.b("", 17) + this.NormalizePath(parts[1]);
					if (!File.Exists(file))
					{
						file = string.Concat(Path.GetDirectoryName(this.document.FileName), ClipboardData.b("", 17), this.NormalizePath(parts[1]));
					}
				}
				System.Drawing.Image image = null;
				if (File.Exists(file))
				{
					image = System.Drawing.Image.FromFile(file);
				}
				else
				{
					// When no file is found, the image is read from a manifest resource of the
					// calling assembly.
					string resourceName = ClipboardData.b("", 17);
					Assembly callingAssembly = Assembly.GetCallingAssembly();
					Stream stream = callingAssembly.GetManifestResourceStream(resourceName);
					image = System.Drawing.Image.FromStream(stream);
				}
				if (image != null)
				{
					DocPicture docPicture = this.GetCurrentParagraph().AppendPicture(image);
					// A picture wider than 1584 is scaled to the section's client width on both
					// axes, which keeps its aspect ratio. For example, a width of 2000 with a
					// client width of 500 gives 500 / 2000 * 100 = 25.
					if (docPicture.Width > 1584f)
					{
						float scale = this.GetCurrentSection().PageSetup.ClientWidth / docPicture.Width * 100f;
						docPicture.WidthScale = scale;
						docPicture.HeightScale = scale;
					}
				}
			}
			break;
		}
		default:
			field = this.GetCurrentParagraph().AppendField(text, FieldType.FieldUnknown);
			break;
		}
		// Every case that does not assign field ends here, after adding its own content.
		if (field == null)
		{
			return;
		}
		Field result = field as Field;
		result.Code = code;
		// The formatting string is the instruction with the keyword removed by RemoveText.
		result.FormattingString = this.RemoveText(code, value);
		if (value == ClipboardData.b("", 17) || value == ClipboardData.b("", 17))
		{
			result.ResetFieldResult();
		}
		this.ApplyCharacterFormat(field.CharacterFormat, this.CurrentFormat);
		// For these field types, when the next sibling is a FieldMark of the enum's default type
		// and is followed by a TextRange, that result text also receives the current character
		// format.
		if (field.Type == FieldType.FieldPage || field.Type == FieldType.FieldNumPages || field.Type == FieldType.FieldDate || field.Type == FieldType.FieldTime)
		{
			if (result.NextSibling != null && result.NextSibling.DocumentObjectType == DocumentObjectType.FieldMark && (result.NextSibling as FieldMark).Type == default(FieldMarkType) && result.NextSibling.NextSibling != null && result.NextSibling.NextSibling.DocumentObjectType == DocumentObjectType.TextRange)
			{
				this.ApplyCharacterFormat((result.NextSibling.NextSibling as TextRange).CharacterFormat, this.CurrentFormat);
			}
		}
	}
}
