/*
 * Writes symbols and mail-merge fields as nested XML elements through the shared writer, resolving
 * namespaces from namespaceMap. InitializeTokens resolves a name to a token through a dictionary
 * that is built once and cached in LookupTables, then adds the token to the token list.
 * WriteSymbol records each font it uses in fontNames. WriteMergeField picks one of four output
 * paths for a merge field: text converted from an event, a converted field result, a simple field
 * whose instruction is an attribute, or a complex field written as WriteFieldEnd, instruction
 * text, WriteSeparator, result runs and WriteTrailer. BuildFieldCode assembles the instruction
 * string used by both non-converted paths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Resolves A_0 to an index, picks the token for that index and adds it to the token list at
	/// most once. A null or unknown A_0 keeps index at -1 and takes the default branch.
	/// </summary>
	private void InitializeTokens(string A_0)
	{
		int index = -1;
		string token = null;
		if (A_0 != null)
		{
			// The map is built only when the cached table is null, so later calls do a lookup
			// alone.
			if (LookupTables.TokenIndexMap == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(14);
				names.Add(BookmarkStart.b("", 0), 0);
				names.Add(BookmarkStart.b("", 0), 1);
				names.Add(BookmarkStart.b("", 0), 2);
				names.Add(BookmarkStart.b("", 0), 3);
				names.Add(BookmarkStart.b("", 0), 4);
				names.Add(BookmarkStart.b("", 0), 5);
				names.Add(BookmarkStart.b("", 0), 6);
				names.Add(BookmarkStart.b("", 0), 7);
				names.Add(BookmarkStart.b("", 0), 8);
				names.Add(BookmarkStart.b("", 0), 9);
				names.Add(BookmarkStart.b("", 0), 10);
				names.Add(BookmarkStart.b("", 0), 11);
				names.Add(BookmarkStart.b("", 0), 12);
				names.Add(BookmarkStart.b("", 0), 13);
				LookupTables.TokenIndexMap = names;
			}
			// TryGetValue sets index to 0 when the key is missing, so the reset to -1 stops
			// unknown names from taking case 0.
			if (!LookupTables.TokenIndexMap.TryGetValue(A_0, out index))
			{
				index = -1;
			}
		}
		switch (index)
		{
			// Indexes 0 and 1 share one branch, so both keys give the same token.
			case 0:
			case 1:
				token = BookmarkStart.b("", 0);
				break;
			case 2:
				token = BookmarkStart.b("", 0);
				break;
			case 3:
				token = BookmarkStart.b("", 0);
				break;
			case 4:
				token = BookmarkStart.b("", 0);
				break;
			case 5:
				token = BookmarkStart.b("", 0);
				break;
			case 6:
				token = BookmarkStart.b("", 0);
				break;
			case 7:
				token = BookmarkStart.b("", 0);
				break;
			case 8:
				token = BookmarkStart.b("", 0);
				break;
			case 9:
				token = BookmarkStart.b("", 0);
				break;
			case 10:
				token = BookmarkStart.b("", 0);
				break;
			case 11:
				token = BookmarkStart.b("", 0);
				break;
			case 12:
				token = BookmarkStart.b("", 0);
				break;
			case 13:
				token = BookmarkStart.b("", 0);
				break;
			default:
				token = BookmarkStart.b("", 0);
				break;
		}
		// The Contains check keeps the token list free of duplicates, in first-added order.
		if (token != null && !GetTokenList().Contains(token))
		{
			GetTokenList().Add(token);
		}
	}

	/// <summary>
	/// The outer element holds the character properties and an inner element with two attributes:
	/// the character code in upper-case hex after a fixed prefix, and the font name. For example,
	/// code 61623 becomes "f0b7" and then "F0B7".
	/// </summary>
	private void WriteSymbol(Symbol A_0)
	{
		writer.WriteStartElement(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
		WriteCharacterProperties(A_0.CharacterFormat);
		writer.WriteStartElement(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
		writer.WriteAttributeString(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)], BookmarkStart.b("", 14) + Convert.ToString(A_0.CharacterCode, 16).ToUpper());
		writer.WriteAttributeString(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)], A_0.FontName);
		// fontNames is created on first use and shared across calls, and each distinct font name
		// is kept once.
		if (fontNames == null)
		{
			fontNames = new List<string>();
		}
		if (!fontNames.Contains(A_0.FontName))
		{
			fontNames.Add(A_0.FontName);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// The event check runs first because it also needs ConvertedToText, so the second branch would
	/// otherwise catch those fields.
	/// </summary>
	private void WriteMergeField(MergeField A_0)
	{
		if (A_0.IsToTextOfMergeFieldEvent && A_0.ConvertedToText && A_0.Text != null)
		{
			WriteMergeFieldText(A_0);
			return;
		}
		if (A_0.ConvertedToText && A_0.Text != null)
		{
			WriteFieldResult(A_0);
			return;
		}
		// With default formatting the whole field is one element whose instruction is an
		// attribute. WriteFieldInstruction must run before any child is written, since XmlWriter
		// rejects attributes after element content.
		if (A_0.CharacterFormat.IsDefault)
		{
			writer.WriteStartElement(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
			WriteFieldInstruction(A_0);
			// Each text item goes through ProcessParagraph. With no items, Text is written as a
			// single run instead.
			if (A_0.TextItems.Count > 0)
			{
				int count = A_0.TextItems.Count;
				for (int i = 0; i < count; i++)
				{
					ProcessParagraph(A_0.TextItems[i]);
				}
			}
			else
			{
				writer.WriteStartElement(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
				WriteCharacterProperties(A_0.CharacterFormat);
				WriteTextSegment(A_0.Text, false);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			return;
		}
		WriteFieldEnd();
		writer.WriteStartElement(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
		WriteCharacterProperties(A_0.CharacterFormat);
		// A delete revision selects a different element for the instruction text.
		if (A_0.CharacterFormat.IsDeleteRevision)
		{
			writer.WriteStartElement(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
		}
		else
		{
			writer.WriteStartElement(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
		}
		writer.WriteStartElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14), BookmarkStart.b("", 14), BookmarkStart.b("", 14));
		writer.WriteString(BuildFieldCode(A_0));
		writer.WriteEndElement();
		writer.WriteEndElement();
		WriteSeparator();
		if (A_0.TextItems.Count > 0)
		{
			int count = A_0.TextItems.Count;
			for (int j = 0; j < count; j++)
			{
				ProcessParagraph(A_0.TextItems[j]);
			}
		}
		else
		{
			writer.WriteStartElement(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
			WriteCharacterProperties(A_0.CharacterFormat);
			WriteTextSegment(A_0.Text, false);
			writer.WriteEndElement();
		}
		WriteTrailer();
	}

	/// <summary>
	/// Appends the parts in a fixed order: a leading separator, an optional prefix, the field name,
	/// then one switch each for TextBefore, TextAfter, DateFormat, NumberFormat and TextFormat, and
	/// finally FormattingString. Each switch starts with EscapeMarker between two separator
	/// strings.
	/// </summary>
	private string BuildFieldCode(MergeField A_0)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(BookmarkStart.b("", 3));
		if (A_0.Prefix != string.Empty)
		{
			// Prefix is used as a composite format string with no arguments, so "{{" collapses to
			// "{" and a placeholder such as "{0}" raises FormatException.
			sb.AppendFormat(A_0.Prefix, new object[0]);
			sb.Append(BookmarkStart.b("", 3));
		}
		sb.Append(A_0.FieldName);
		if (A_0.TextBefore != string.Empty)
		{
			sb.Append(BookmarkStart.b("", 3) + EscapeMarker + BookmarkStart.b("", 3));
			sb.Append(A_0.TextBefore);
		}
		if (A_0.TextAfter != string.Empty)
		{
			sb.Append(BookmarkStart.b("", 3) + EscapeMarker + BookmarkStart.b("", 3));
			sb.Append(A_0.TextAfter);
		}
		if (!string.IsNullOrEmpty(A_0.DateFormat))
		{
			sb.Append(BookmarkStart.b("", 3) + EscapeMarker + BookmarkStart.b("", 3));
			// Date and number formats are wrapped in Delimiter on both sides.
			sb.Append(Delimiter + A_0.DateFormat + Delimiter);
		}
		if (!string.IsNullOrEmpty(A_0.NumberFormat))
		{
			sb.Append(BookmarkStart.b("", 3) + EscapeMarker + BookmarkStart.b("", 3));
			sb.Append(Delimiter + A_0.NumberFormat + Delimiter);
		}
		if (A_0.TextFormat != WelriTec.Documents.TextFormat.None)
		{
			sb.Append(BookmarkStart.b("", 3) + EscapeMarker + BookmarkStart.b("", 3));
			sb.Append(ApplyTextFormat(A_0.TextFormat));
		}
		sb.Append(A_0.FormattingString);
		return sb.ToString();
	}

	private void WriteFieldInstruction(MergeField A_0)
	{
		writer.WriteAttributeString(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)], BuildFieldCode(A_0));
	}

	/// <summary>
	/// TextFormat.None and any value not listed here return the empty string.
	/// </summary>
	private string ApplyTextFormat(WelriTec.Documents.TextFormat A_0)
	{
		string result = "";
		switch (A_0)
		{
			case WelriTec.Documents.TextFormat.Uppercase:
				result = BookmarkStart.b("", 4);
				break;
			case WelriTec.Documents.TextFormat.Lowercase:
				result = BookmarkStart.b("", 4);
				break;
			case WelriTec.Documents.TextFormat.FirstCapital:
				result = BookmarkStart.b("", 4);
				break;
			case WelriTec.Documents.TextFormat.Titlecase:
				result = BookmarkStart.b("", 4);
				break;
		}
		return result;
	}

	/// <summary>
	/// Writes one run with the character properties, then separate text parts for TextBefore, Text
	/// and TextAfter, skipping empty ones. Nothing is written when Text is null or empty.
	/// </summary>
	private void WriteMergeFieldText(MergeField A_0)
	{
		if (string.IsNullOrEmpty(A_0.Text))
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		WriteCharacterProperties(A_0.CharacterFormat);
		if (!string.IsNullOrEmpty(A_0.TextBefore))
		{
			writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
			writer.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
			writer.WriteString(A_0.TextBefore);
			writer.WriteEndElement();
		}
		writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		writer.WriteString(A_0.Text);
		writer.WriteEndElement();
		if (!string.IsNullOrEmpty(A_0.TextAfter))
		{
			writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
			writer.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
			writer.WriteString(A_0.TextAfter);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteFieldResult(MergeField A_0)
	{
		if (string.IsNullOrEmpty(A_0.Text))
		{
			return;
		}
		string text = NormalizeLineBreaks(A_0.Text);
		// The normalized copy is used only to find a line break. The output comes from the field's
		// own properties.
		int index = text.IndexOf(Delimiters.LineBreak);
		if (index == -1)
		{
			// With no break, everything goes into one run. For example, TextBefore "Dear ", Text
			// "Ann" and TextAfter "," give "Dear Ann," before FormatText is applied.
			string finalText = string.Concat(A_0.TextBefore, A_0.Text, A_0.TextAfter);
			finalText = A_0.FormatText(finalText);
			writer.WriteStartElement(BookmarkStart.b("", 17), namespaceMap[BookmarkStart.b("", 17)]);
			WriteCharacterProperties(A_0.CharacterFormat);
			WriteTextSegment(finalText, A_0.CharacterFormat.IsDeleteRevision);
			writer.WriteEndElement();
			return;
		}
		// From here the MergeField itself is changed: Text is replaced by its formatted form, and
		// any TextAfter is moved onto Text and cleared, so ProcessParagraph writes it once. These
		// changes stay on the object after the call.
		A_0.Text = A_0.GetFormattedText();
		if (!string.IsNullOrEmpty(A_0.TextBefore))
		{
			writer.WriteStartElement(BookmarkStart.b("", 17), namespaceMap[BookmarkStart.b("", 17)]);
			WriteCharacterProperties(A_0.CharacterFormat);
			writer.WriteStartElement(BookmarkStart.b("", 17), namespaceMap[BookmarkStart.b("", 17)]);
			writer.WriteStartElement(BookmarkStart.b("", 17), BookmarkStart.b("", 17), BookmarkStart.b("", 17), BookmarkStart.b("", 17));
			writer.WriteString(A_0.TextBefore);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		if (!string.IsNullOrEmpty(A_0.TextAfter))
		{
			A_0.Text += A_0.TextAfter;
			A_0.TextAfter = string.Empty;
		}
		ProcessParagraph(A_0);
	}
}
