/*
 * These members turn document elements into XML through the shared writer, looking up each
 * element's namespace in namespaceMap by its prefix. ResolveKeyword maps a keyword to a name
 * through a lookup table that is built once and stored in a static field, and adds that name to
 * Parts(). WriteSymbol and the merge-field writers emit nested elements, so each WriteStartElement
 * must be matched by a WriteEndElement in reverse order. For merge fields, WriteMergeField2 picks
 * one of several output forms. BuildMergeFieldCode builds the instruction string used both as an
 * attribute and as element text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

partial class DocumentExporter : IDisposable
{
	/// <summary>
	/// Picks one name for the keyword: a fixed name for null, a fallback name when the table has no
	/// entry, or the name for the matching table index otherwise.
	/// </summary>
	private void ResolveKeyword(string keyword)
	{
		string name = null;
		int index;
		if (keyword == null)
		{
			name = BookmarkStart.DecodeText("", 19);
		}
		else
		{
			// The table is filled on the first call only, and later calls reuse the stored
			// dictionary.
			if (KeywordTables.TokenTable042 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(14);
				table.Add(BookmarkStart.DecodeText("", 19), 0);
				table.Add(BookmarkStart.DecodeText("", 19), 1);
				table.Add(BookmarkStart.DecodeText("", 19), 2);
				table.Add(BookmarkStart.DecodeText("", 19), 3);
				table.Add(BookmarkStart.DecodeText("", 19), 4);
				table.Add(BookmarkStart.DecodeText("", 19), 5);
				table.Add(BookmarkStart.DecodeText("", 19), 6);
				table.Add(BookmarkStart.DecodeText("", 19), 7);
				table.Add(BookmarkStart.DecodeText("", 19), 8);
				table.Add(BookmarkStart.DecodeText("", 19), 9);
				table.Add(BookmarkStart.DecodeText("", 19), 10);
				table.Add(BookmarkStart.DecodeText("", 19), 11);
				table.Add(BookmarkStart.DecodeText("", 19), 12);
				table.Add(BookmarkStart.DecodeText("", 19), 13);
				KeywordTables.TokenTable042 = table;
			}
			// The index read from the table chooses the switch case. Indexes 0 and 1 share one
			// result.
			if (!KeywordTables.TokenTable042.TryGetValue(keyword, out index))
			{
				name = BookmarkStart.DecodeText("", 19);
			}
			else
			{
				switch (index)
				{
					case 0:
					case 1:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 2:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 3:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 4:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 5:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 6:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 7:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 8:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 9:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 10:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 11:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 12:
						name = BookmarkStart.DecodeText("", 19);
						break;
					case 13:
						name = BookmarkStart.DecodeText("", 19);
						break;
					default:
						name = BookmarkStart.DecodeText("", 19);
						break;
				}
			}
		}
		// The name is added only if Parts() does not already hold it, so resolving the same
		// keyword twice leaves a single entry.
		if (name != null && !Parts().Contains(name))
		{
			Parts().Add(name);
		}
	}
	/// <summary>
	/// Writes XML element and element value to the XML file.
	/// </summary>
	private void WriteSymbol(WelriTec.Fields.Symbol symbol)
	{
		// Opens an outer element and writes the character format inside it before the inner symbol
		// element. The two closing calls at the end shut the inner element first and then the
		// outer one.
		writer.WriteStartElement(BookmarkStart.DecodeText("", 2), namespaceMap[BookmarkStart.DecodeText("", 2)]);
		WriteCharacterFormat2(symbol.CharacterFormat);
		writer.WriteStartElement(BookmarkStart.DecodeText("", 2), namespaceMap[BookmarkStart.DecodeText("", 2)]);
		// The character code is written as upper-case hexadecimal after a fixed text. For example,
		// code 61 becomes "3D".
		writer.WriteAttribute(BookmarkStart.DecodeText("", 2), namespaceMap[BookmarkStart.DecodeText("", 2)], BookmarkStart.DecodeText("", 2) + Convert.ToString(symbol.CharacterCode, 16).ToUpper());
		writer.WriteAttribute(BookmarkStart.DecodeText("", 2), namespaceMap[BookmarkStart.DecodeText("", 2)], symbol.FontName);
		// fontNames is created on first use and gets each distinct symbol font name once.
		if (this.fontNames == null)
		{
			fontNames = new List<string>();
		}
		if (!fontNames.Contains(symbol.FontName))
		{
			this.fontNames.Add(symbol.FontName);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes XML element and element value to the XML file.
	/// </summary>
	private void WriteMergeField2(WelriTec.Fields.MergeField field)
	{
		// The checks run in order. A field converted through the event that has text writes only
		// its result. Other converted fields with text go to WriteMergeField. Fields with no
		// converted text fall through to the two field-code forms below.
		if (field.IsToTextOfMergeFieldEvent)
		{
			if (field.ConvertedToText && field.Text != null)
			{
				WriteFieldResult(field);
				return;
			}
		}
		if (field.Text != null)
		{
			if (field.ConvertedToText)
			{
				WriteMergeField(field);
				return;
			}
		}
		// With the default character format, the instruction goes on the element as an attribute,
		// followed by the result content.
		if (field.CharacterFormat.IsDefault)
		{
			writer.WriteStartElement(BookmarkStart.DecodeText("", 1), namespaceMap[BookmarkStart.DecodeText("", 1)]);
			WriteMergeFieldCode(field);
			// The result comes from the field's paragraphs when it has any. Otherwise it is a
			// single run holding field.Text.
			if (field.TextItems.Count > 0)
			{
				for (int i = 0; i < field.TextItems.Count; i++)
				{
					WriteParagraph(field.TextItems[i]);
				}
			}
			else
			{
				writer.WriteStartElement(BookmarkStart.DecodeText("", 1), namespaceMap[BookmarkStart.DecodeText("", 1)]);
				WriteCharacterFormat2(field.CharacterFormat);
				WriteText(field.Text, false);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			return;
		}
		// With a non-default format, the field is written in steps. WriteNullField comes first,
		// then a formatted run holding the instruction text, then WriteParagraphEnd, the result,
		// and finally WriteSeparator.
		WriteNullField();
		writer.WriteStartElement(BookmarkStart.DecodeText("", 1), namespaceMap[BookmarkStart.DecodeText("", 1)]);
		WriteCharacterFormat2(field.CharacterFormat);
		// A field format marked as a deleted revision gets a different element name for the
		// instruction text.
		if (field.CharacterFormat.IsDeleteRevision)
		{
			writer.WriteStartElement(BookmarkStart.DecodeText("", 1), namespaceMap[BookmarkStart.DecodeText("", 1)]);
		}
		else
		{
			writer.WriteStartElement(BookmarkStart.DecodeText("", 1), namespaceMap[BookmarkStart.DecodeText("", 1)]);
		}
		writer.WriteAttributeString(BookmarkStart.DecodeText("", 1), BookmarkStart.DecodeText("", 1), BookmarkStart.DecodeText("", 1), BookmarkStart.DecodeText("", 1));
		writer.WriteString(BuildMergeFieldCode(field));
		writer.WriteEndElement();
		writer.WriteEndElement();
		WriteParagraphEnd();
		if (field.TextItems.Count > 0)
		{
			for (int i = 0; i < field.TextItems.Count; i++)
			{
				WriteParagraph(field.TextItems[i]);
			}
		}
		else
		{
			writer.WriteStartElement(BookmarkStart.DecodeText("", 1), namespaceMap[BookmarkStart.DecodeText("", 1)]);
			WriteCharacterFormat2(field.CharacterFormat);
			WriteText(field.Text, false);
			writer.WriteEndElement();
		}
		WriteSeparator();
	}
	/// <summary>
	/// Builds the instruction in this order: a leading text, the optional prefix followed by the
	/// same text, and the field name. Then each non-empty option follows, introduced by the
	/// delimiter, BackslashText and the delimiter again. The date and number formats are wrapped in
	/// Quote.
	/// </summary>
	private string BuildMergeFieldCode(WelriTec.Fields.MergeField field)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.Append(BookmarkStart.DecodeText("", 11));
		if (field.Prefix != string.Empty)
		{
			builder.AppendFormat(field.Prefix);
			builder.Append(BookmarkStart.DecodeText("", 11));
		}
		builder.Append(field.FieldName);
		if (field.TextBefore != string.Empty)
		{
			builder.Append(BookmarkStart.DecodeText("", 11) + BackslashText + BookmarkStart.DecodeText("", 11));
			builder.Append(field.TextBefore);
		}
		if (field.TextAfter != string.Empty)
		{
			builder.Append(BookmarkStart.DecodeText("", 11) + BackslashText + BookmarkStart.DecodeText("", 11));
			builder.Append(field.TextAfter);
		}
		if (!string.IsNullOrEmpty(field.DateFormat))
		{
			builder.Append(BookmarkStart.DecodeText("", 11) + BackslashText + BookmarkStart.DecodeText("", 11));
			builder.Append(Quote + field.DateFormat + Quote);
		}
		if (!string.IsNullOrEmpty(field.NumberFormat))
		{
			builder.Append(BookmarkStart.DecodeText("", 11) + BackslashText + BookmarkStart.DecodeText("", 11));
			builder.Append(Quote + field.NumberFormat + Quote);
		}
		if (field.TextFormat != WelriTec.Documents.TextFormat.None)
		{
			builder.Append(BookmarkStart.DecodeText("", 11) + BackslashText + BookmarkStart.DecodeText("", 11));
			builder.Append(GetCaseSwitch(field.TextFormat));
		}
		// FormattingString is appended directly, with no delimiter added in front of it.
		if (field.FormattingString != "")
		{
			builder.Append(field.FormattingString);
		}
		return builder.ToString();
	}
	private void WriteMergeFieldCode(WelriTec.Fields.MergeField field)
	{
		// The instruction is written as an attribute of the element that is currently open. This
		// call must therefore come right after WriteStartElement and before any child content.
		writer.WriteAttribute(BookmarkStart.DecodeText("", 11), namespaceMap[BookmarkStart.DecodeText("", 11)], BuildMergeFieldCode(field));
	}
	/// <summary>
	/// Returns an empty string for None or for any value not listed. The caller only calls it when
	/// the format is not None.
	/// </summary>
	private string GetCaseSwitch(WelriTec.Documents.TextFormat format)
	{
		string result = "";
		switch (format)
		{
			case WelriTec.Documents.TextFormat.Uppercase:
				result = BookmarkStart.DecodeText("", 17);
				break;
			case WelriTec.Documents.TextFormat.Lowercase:
				result = BookmarkStart.DecodeText("", 17);
				break;
			case WelriTec.Documents.TextFormat.FirstCapital:
				result = BookmarkStart.DecodeText("", 17);
				break;
			case WelriTec.Documents.TextFormat.Titlecase:
				result = BookmarkStart.DecodeText("", 17);
				break;
		}
		return result;
	}
	/// <summary>
	/// Writes nothing when Text is null or empty. Otherwise it opens one formatted run holding up
	/// to three text elements in this order: TextBefore, Text and TextAfter. TextBefore and
	/// TextAfter appear only when they are non-empty.
	/// </summary>
	private void WriteFieldResult(WelriTec.Fields.MergeField field)
	{
		if (string.IsNullOrEmpty(field.Text))
		{
			return;
		}
		this.writer.WriteStartElement(BookmarkStart.DecodeText("", 18), namespaceMap[BookmarkStart.DecodeText("", 18)]);
		WriteCharacterFormat2(field.CharacterFormat);
		if (!string.IsNullOrEmpty(field.TextBefore))
		{
			this.writer.WriteStartElement(BookmarkStart.DecodeText("", 18), namespaceMap[BookmarkStart.DecodeText("", 18)]);
			this.writer.WriteAttributeString(BookmarkStart.DecodeText("", 18), BookmarkStart.DecodeText("", 18), BookmarkStart.DecodeText("", 18), BookmarkStart.DecodeText("", 18));
			this.writer.WriteString(field.TextBefore);
			this.writer.WriteEndElement();
		}
		this.writer.WriteStartElement(BookmarkStart.DecodeText("", 18), namespaceMap[BookmarkStart.DecodeText("", 18)]);
		this.writer.WriteAttributeString(BookmarkStart.DecodeText("", 18), BookmarkStart.DecodeText("", 18), BookmarkStart.DecodeText("", 18), BookmarkStart.DecodeText("", 18));
		this.writer.WriteString(field.Text);
		this.writer.WriteEndElement();
		if (!string.IsNullOrEmpty(field.TextAfter))
		{
			this.writer.WriteStartElement(BookmarkStart.DecodeText("", 18), namespaceMap[BookmarkStart.DecodeText("", 18)]);
			this.writer.WriteAttributeString(BookmarkStart.DecodeText("", 18), BookmarkStart.DecodeText("", 18), BookmarkStart.DecodeText("", 18), BookmarkStart.DecodeText("", 18));
			this.writer.WriteString(field.TextAfter);
			this.writer.WriteEndElement();
		}
		this.writer.WriteEndElement();
	}
}
