/*
 * Writes document content as XML through the shared writer, taking each element and attribute name
 * from ColumnCollection.b and its namespace from namespaceMap under the same key. RegisterKeyword
 * turns a keyword into a name and records it once in the GetCustomPartNames list. WriteSymbol
 * emits a symbol run and collects its font name in fontNames. WriteMergeField picks one of several
 * forms for a merge field. Both of its coded forms use the text built by BuildFieldCode, which
 * gets its case switch from GetCaseSwitch.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Static, so it is built on the first call and then shared by every writer; it maps each
	/// keyword to a case number from 0 to 13.
	/// </summary>
	private static Dictionary<string, int> keywordIndexes;

	private void RegisterKeyword(string keyword)
	{
		string name = null;
		int index;
		if (keyword != null)
		{
			if (keywordIndexes == null)
			{
				// The capacity of 14 matches the fourteen keys, and Add throws if two keys are
				// equal, so every key must be distinct.
				Dictionary<string, int> indexes = new Dictionary<string, int>(14);
				indexes.Add(ColumnCollection.b("", 7), 0);
				indexes.Add(ColumnCollection.b("", 7), 1);
				indexes.Add(ColumnCollection.b("", 7), 2);
				indexes.Add(ColumnCollection.b("", 7), 3);
				indexes.Add(ColumnCollection.b("", 7), 4);
				indexes.Add(ColumnCollection.b("", 7), 5);
				indexes.Add(ColumnCollection.b("", 7), 6);
				indexes.Add(ColumnCollection.b("", 7), 7);
				indexes.Add(ColumnCollection.b("", 7), 8);
				indexes.Add(ColumnCollection.b("", 7), 9);
				indexes.Add(ColumnCollection.b("", 7), 10);
				indexes.Add(ColumnCollection.b("", 7), 11);
				indexes.Add(ColumnCollection.b("", 7), 12);
				indexes.Add(ColumnCollection.b("", 7), 13);
				// The field is assigned only after every Add succeeds, so a throw leaves it null
				// and the table is rebuilt on the next call.
				keywordIndexes = indexes;
			}
			// The default string comparer is used, so the lookup is ordinal and case-sensitive.
			if (keywordIndexes.TryGetValue(keyword, out index))
			{
				switch (index)
				{
					// Keywords 0 and 1 resolve to the same name.
					case 0:
					case 1:
						name = ColumnCollection.b("", 7);
						break;
					case 2:
						name = ColumnCollection.b("", 7);
						break;
					case 3:
						name = ColumnCollection.b("", 7);
						break;
					case 4:
						name = ColumnCollection.b("", 7);
						break;
					case 5:
						name = ColumnCollection.b("", 7);
						break;
					case 6:
						name = ColumnCollection.b("", 7);
						break;
					case 7:
						name = ColumnCollection.b("", 7);
						break;
					case 8:
						name = ColumnCollection.b("", 7);
						break;
					case 9:
						name = ColumnCollection.b("", 7);
						break;
					case 10:
						name = ColumnCollection.b("", 7);
						break;
					case 11:
						name = ColumnCollection.b("", 7);
						break;
					case 12:
						name = ColumnCollection.b("", 7);
						break;
					case 13:
						name = ColumnCollection.b("", 7);
						break;
				}
			}
		}
		// This covers a null keyword and any keyword not in the table, so a name is always
		// recorded.
		if (name == null)
		{
			name = ColumnCollection.b("", 7);
		}
		// The Contains check keeps each name in the list only once, however often a keyword is
		// registered.
		if (!GetCustomPartNames().Contains(name))
		{
			GetCustomPartNames().Add(name);
		}
	}

	private void WriteSymbol(Symbol symbol)
	{
		writer.WriteStartElement(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)]);
		WriteCharacterFormat(symbol.CharacterFormat);
		writer.WriteStartElement(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)]);
		// The code is written in uppercase hexadecimal after a fixed prefix; for example, 171
		// becomes "ab" and then "AB".
		writer.WriteAttributeString(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], ColumnCollection.b("", 2) + Convert.ToString(symbol.CharacterCode, 16).ToUpper());
		writer.WriteAttributeString(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], symbol.FontName);
		// The list is created on first use, and each distinct font name is added once.
		if (fontNames == null)
		{
			fontNames = new List<string>();
		}
		if (!fontNames.Contains(symbol.FontName))
		{
			fontNames.Add(symbol.FontName);
		}
		// The first call closes the inner element and the second closes the outer run element.
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteMergeField(MergeField field)
	{
		// Checks run in order: a skipped field writes nothing, and converted text takes priority
		// over both coded forms.
		if (field.IsSkip)
		{
			return;
		}
		if (field.IsToTextOfMergeFieldEvent && field.ConvertedToText && field.Text != null)
		{
			WriteFieldText(field);
			return;
		}
		if (field.ConvertedToText && field.Text != null)
		{
			WriteMergeField2(field);
			return;
		}
		// A field with default formatting is written as one element whose code is an attribute,
		// which must be written before any child content.
		if (field.CharacterFormat.IsDefault)
		{
			writer.WriteStartElement(ColumnCollection.b("", 16), namespaceMap[ColumnCollection.b("", 16)]);
			WriteFieldInstruction(field);
			// The result is either each text item passed to ProcessParagraph or, when there are
			// none, a single run holding the field's Text.
			if (field.TextItems.Count > 0)
			{
				int count = field.TextItems.Count;
				for (int i = 0; i < count; i++)
				{
					ProcessParagraph(field.TextItems[i]);
				}
			}
			else
			{
				writer.WriteStartElement(ColumnCollection.b("", 16), namespaceMap[ColumnCollection.b("", 16)]);
				WriteCharacterFormat(field.CharacterFormat);
				WriteTextSegment(field.Text, false);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			return;
		}
		// A formatted field is written as a sequence of calls: WriteFieldEnd, a run holding the
		// code as element text, WriteSeparator, the result runs, and WriteTrailer.
		WriteFieldEnd();
		writer.WriteStartElement(ColumnCollection.b("", 16), namespaceMap[ColumnCollection.b("", 16)]);
		WriteCharacterFormat(field.CharacterFormat);
		// The element that holds the code depends on whether the format is marked as a delete
		// revision.
		if (field.CharacterFormat.IsDeleteRevision)
		{
			writer.WriteStartElement(ColumnCollection.b("", 16), namespaceMap[ColumnCollection.b("", 16)]);
		}
		else
		{
			writer.WriteStartElement(ColumnCollection.b("", 16), namespaceMap[ColumnCollection.b("", 16)]);
		}
		writer.WriteAttributeString(ColumnCollection.b("", 16), ColumnCollection.b("", 16), ColumnCollection.b("", 16), ColumnCollection.b("", 16));
		writer.WriteString(BuildFieldCode(field));
		writer.WriteEndElement();
		writer.WriteEndElement();
		WriteSeparator();
		if (field.TextItems.Count > 0)
		{
			int count = field.TextItems.Count;
			for (int i = 0; i < count; i++)
			{
				ProcessParagraph(field.TextItems[i]);
			}
		}
		else
		{
			writer.WriteStartElement(ColumnCollection.b("", 16), namespaceMap[ColumnCollection.b("", 16)]);
			WriteCharacterFormat(field.CharacterFormat);
			WriteTextSegment(field.Text, false);
			writer.WriteEndElement();
		}
		WriteTrailer();
	}

	private string BuildFieldCode(MergeField field)
	{
		// The code starts with a fixed piece, then an optional Prefix, then FieldName. Each option
		// present follows as a separator built around BackSlashString plus its value, and
		// FormattingString is appended raw at the end.
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(ColumnCollection.b("", 18));
		if (field.Prefix != string.Empty)
		{
			stringBuilder.AppendFormat(field.Prefix, new object[0]);
			stringBuilder.Append(ColumnCollection.b("", 18));
		}
		stringBuilder.Append(field.FieldName);
		if (field.TextBefore != string.Empty)
		{
			stringBuilder.Append(ColumnCollection.b("", 18) + BackSlashString + ColumnCollection.b("", 18));
			stringBuilder.Append(field.TextBefore);
		}
		if (field.TextAfter != string.Empty)
		{
			stringBuilder.Append(ColumnCollection.b("", 18) + BackSlashString + ColumnCollection.b("", 18));
			stringBuilder.Append(field.TextAfter);
		}
		if (!string.IsNullOrEmpty(field.DateFormat))
		{
			stringBuilder.Append(ColumnCollection.b("", 18) + BackSlashString + ColumnCollection.b("", 18));
			// Date and number formats are wrapped in QuoteString; TextBefore and TextAfter are
			// appended unquoted.
			stringBuilder.Append(QuoteString + field.DateFormat + QuoteString);
		}
		if (!string.IsNullOrEmpty(field.NumberFormat))
		{
			stringBuilder.Append(ColumnCollection.b("", 18) + BackSlashString + ColumnCollection.b("", 18));
			stringBuilder.Append(QuoteString + field.NumberFormat + QuoteString);
		}
		if (field.TextFormat != TextFormat.None)
		{
			stringBuilder.Append(ColumnCollection.b("", 18) + BackSlashString + ColumnCollection.b("", 18));
			stringBuilder.Append(GetCaseSwitch(field.TextFormat));
		}
		// StringBuilder.Append ignores null, so a null FormattingString adds nothing.
		stringBuilder.Append(field.FormattingString);
		return stringBuilder.ToString();
	}

	private void WriteFieldInstruction(MergeField field)
	{
		writer.WriteAttributeString(ColumnCollection.b("", 13), namespaceMap[ColumnCollection.b("", 13)], BuildFieldCode(field));
	}

	private string GetCaseSwitch(TextFormat format)
	{
		// Only the four named formats give text, and any other value returns an empty string;
		// BuildFieldCode never calls this for None.
		string result = "";
		switch (format)
		{
			case TextFormat.Uppercase:
				result = ColumnCollection.b("", 15);
				break;
			case TextFormat.Lowercase:
				result = ColumnCollection.b("", 15);
				break;
			case TextFormat.FirstCapital:
				result = ColumnCollection.b("", 15);
				break;
			case TextFormat.Titlecase:
				result = ColumnCollection.b("", 15);
				break;
		}
		return result;
	}

	private void WriteFieldText(MergeField field)
	{
		// Null or empty Text writes nothing, even if TextBefore or TextAfter is set.
		if (string.IsNullOrEmpty(field.Text))
		{
			return;
		}
		writer.WriteStartElement(ColumnCollection.b("", 0), namespaceMap[ColumnCollection.b("", 0)]);
		WriteCharacterFormat(field.CharacterFormat);
		// TextBefore, Text and TextAfter each become a separate child element with the same
		// attribute, all inside one run that shares the field's character format.
		if (!string.IsNullOrEmpty(field.TextBefore))
		{
			writer.WriteStartElement(ColumnCollection.b("", 0), namespaceMap[ColumnCollection.b("", 0)]);
			writer.WriteAttributeString(ColumnCollection.b("", 0), ColumnCollection.b("", 0), ColumnCollection.b("", 0), ColumnCollection.b("", 0));
			writer.WriteString(field.TextBefore);
			writer.WriteEndElement();
		}
		writer.WriteStartElement(ColumnCollection.b("", 0), namespaceMap[ColumnCollection.b("", 0)]);
		writer.WriteAttributeString(ColumnCollection.b("", 0), ColumnCollection.b("", 0), ColumnCollection.b("", 0), ColumnCollection.b("", 0));
		writer.WriteString(field.Text);
		writer.WriteEndElement();
		if (!string.IsNullOrEmpty(field.TextAfter))
		{
			writer.WriteStartElement(ColumnCollection.b("", 0), namespaceMap[ColumnCollection.b("", 0)]);
			writer.WriteAttributeString(ColumnCollection.b("", 0), ColumnCollection.b("", 0), ColumnCollection.b("", 0), ColumnCollection.b("", 0));
			writer.WriteString(field.TextAfter);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
