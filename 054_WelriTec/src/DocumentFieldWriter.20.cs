/*
 * Writes a paragraph's fields, text runs and hyperlink targets as namespaced XML through the
 * shared writer, looking up each element's namespace in namespaceMap. WriteParagraphFields walks a
 * chain of siblings and hands fields, field marks, text runs and other objects to their own
 * writers. WriteHyperlinkField either wraps the following siblings in a hyperlink element or falls
 * back to a field start plus an instruction-text run. RecordHeaderFooterReference stores each link
 * target under a generated name, in a map chosen by the field's owning story. Every start call
 * needs a matching EndElement, and the fieldMark field passes a found end mark back to the loop.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// Opens two nested elements with one attribute on the inner one, then closes both, innermost
	/// first.
	/// </summary>
	private void WriteBookmarkRange()
	{
		writer.StartElementInNamespace(BookmarkStart.b("439", 16), namespaceMap[BookmarkStart.b("439", 16)]);
		writer.StartElementInNamespace(BookmarkStart.b("439", 16), namespaceMap[BookmarkStart.b("439", 16)]);
		writer.WriteEncodedAttribute(BookmarkStart.b("439", 16), namespaceMap[BookmarkStart.b("439", 16)], BookmarkStart.b("439", 16));
		writer.EndElement();
		writer.EndElement();
	}

	/// <summary>
	/// A null field writes only the two elements and the fixed attribute, with no character
	/// properties and no lock attribute.
	/// </summary>
	private void WriteFieldBody(Field field)
	{
		writer.StartElementInNamespace(BookmarkStart.b("439", 18), namespaceMap[BookmarkStart.b("439", 18)]);

		if (field != null)
			WriteCharacterProperties(field.CharacterFormat);

		writer.StartElementInNamespace(BookmarkStart.b("439", 18), namespaceMap[BookmarkStart.b("439", 18)]);
		writer.WriteEncodedAttribute(BookmarkStart.b("439", 18), namespaceMap[BookmarkStart.b("439", 18)], BookmarkStart.b("439", 18));

		if (field != null && field.IsLocked)
		{
			writer.WriteFullAttribute(BookmarkStart.b("439", 18), BookmarkStart.b("439", 18), namespaceMap[BookmarkStart.b("439", 18)], BookmarkStart.b("439", 18));
		}

		writer.EndElement();
		writer.EndElement();
	}

	private void WriteEmptyField()
	{
		// Passing null gives a field start that has neither formatting nor a lock flag.
		WriteFieldBody(null);
	}

	private void WriteHyperlinkField(Field field)
	{
		string fieldCode;
		Hyperlink hyperlink = null;
		string text;

		// Only hyperlink fields get past this check. One is skipped when the sibling two steps
		// ahead is a ShapeObject.
		if (!HasShapeSibling(field))
			return;

		fieldCode = field.pi();

		// This element form is used only when the stored code matches pi() and the field sits in
		// one paragraph. The hyperlink element then wraps everything that follows the field.
		if (field.Code == field.pi() && field.IsInSamePara)
		{
			hyperlink = new Hyperlink(field);
			writer.StartElementInNamespace(BookmarkStart.b("439", 13), namespaceMap[BookmarkStart.b("439", 13)]);
			RecordHeaderFooterReference(field);
			writer.WriteEncodedAttribute(BookmarkStart.b("439", 13), namespaceMap[BookmarkStart.b("439", 13)], BookmarkStart.b("439", 13));

			if (!string.IsNullOrEmpty(hyperlink.ToolTip))
			{
				writer.WriteEncodedAttribute(BookmarkStart.b("439", 13), namespaceMap[BookmarkStart.b("439", 13)], hyperlink.ToolTip);
			}

			// Writes the following siblings inside the open hyperlink element. That walk stops at
			// the first field end mark, so the element closes there.
			WriteParagraphFields(field.NextSibling as ParagraphBase);
			writer.EndElement();
			return;
		}

		// Fallback: a field start, then a run that holds the field's instruction text.
		WriteEmptyField();
		writer.StartElementInNamespace(BookmarkStart.b("439", 13), namespaceMap[BookmarkStart.b("439", 13)]);
		WriteCharacterProperties(field.CharacterFormat);

		if (field.CharacterFormat.IsDeleteRevision)
			writer.StartElementInNamespace(BookmarkStart.b("439", 13), namespaceMap[BookmarkStart.b("439", 13)]);
		else
			writer.StartElementInNamespace(BookmarkStart.b("439", 13), namespaceMap[BookmarkStart.b("439", 13)]);

		writer.WriteFullAttribute(BookmarkStart.b("439", 13), BookmarkStart.b("439", 13), BookmarkStart.b("439", 13), BookmarkStart.b("439", 13));

		// With no stored code, the text is rebuilt from a prefix plus Value, unless the code from
		// pi() already starts with that prefix.
		if (string.IsNullOrEmpty(field.Code) && !fieldCode.StartsWith(BookmarkStart.b("439", 13)))
			text = BookmarkStart.b("439", 13) + field.Value;
		else
			text = field.Code;

		writer.AddText(StripControlCharacters(text));
		writer.EndElement();
		writer.EndElement();
	}

	private void WriteParagraphFields(ParagraphBase item)
	{
		while (item != null)
		{
			// These are declared inside the loop, so they reset for every sibling.
			bool hasRevision = false;
			int fieldCount = 0;
			TextRange textRange;

			if (item is Field)
			{
				fieldCount++;
				WriteField(item as Field);

				// After a hyperlink, the walk jumps to the end mark stored during its writing. The
				// next step then goes on from the sibling after that mark.
				if ((item as Field).Type == FieldType.FieldHyperlink && fieldMark != null)
				{
					item = fieldMark;
					fieldMark = null;
				}
			}
			else if (item is FieldMark)
			{
				WriteFieldMark(item as FieldMark);

				// On an end mark, the method stores it in fieldMark for the caller and stops
				// walking.
				if ((item as FieldMark).Type == FieldMarkType.FieldEnd && fieldCount == 0)
				{
					fieldMark = item as FieldMark;
					return;
				}
			}
			else if (item is TextRange)
			{
				textRange = item as TextRange;
				// When TryWriteRevision returns true, it has opened a wrapping element. The extra
				// EndElement below closes it after the run.
				hasRevision = TryWriteRevision(textRange);
				writer.StartFullElement(BookmarkStart.b("439", 14), BookmarkStart.b("439", 14), namespaceMap[BookmarkStart.b("439", 14)]);
				WriteCharacterProperties(textRange.CharacterFormat);
				WriteRunText(textRange.Text, textRange.CharacterFormat.IsDeleteRevision);
				writer.EndElement();

				if (hasRevision) writer.EndElement();
			}
			else
			{
				ExportObject(item);
			}

			item = item.NextSibling as ParagraphBase;
		}
	}

	/// <summary>
	/// Returns null for null or empty input. Without a regex match, it takes the text between the
	/// first and last NewLine.
	/// </summary>
	private string ExtractQuotedValue(string value)
	{
		string result;

		if (string.IsNullOrEmpty(value))
			return null;

		Regex regex = new Regex(BookmarkStart.b("439", 15));
		Match match = regex.Match(value);
		result = null;

		if (!match.Success)
		{
			// Example: NewLine at indexes 3 and 8 gives start 4 and end 8, which is the four
			// characters 4 to 7. With only one NewLine at 3, end 3 is not greater than start 4, so
			// the rest of the string from 4 is used.
			int start = value.IndexOf(NewLine) + 1, end = value.LastIndexOf(NewLine);

			if (start == 0 && end == -1)
			{
				result = value.Replace(BookmarkStart.b("439", 15), string.Empty).Trim();
			}
			else if (end > start)
			{
				result = value.Substring(start, end - start);
			}
			else
			{
				result = value.Substring(start);
			}
		}
		else
		{
			result = match.Groups[1].Value.Replace(BookmarkStart.b("439", 15), string.Empty).Trim();

			char[] quoteChars = {'"', '\''};
			char[] trimChars = quoteChars;

			// Strips any leading or trailing double or single quotes left around the captured
			// group.
			result = result.TrimStart(trimChars).TrimEnd(trimChars);
		}

		return result;
	}

	private void RecordHeaderFooterReference(Field field)
	{
		bool writeTargetInline;
		string storyKey;
		DocumentObject owner;
		string target, fieldCode;
		string name = NextGeneratedName();
		target = field.Value.Replace(NewLine, string.Empty);
		fieldCode = field.pi();
		// A quoted target in the field code replaces the displayed value when the two differ.
		string quotedTarget = ExtractQuotedValue(fieldCode);

		if (!string.IsNullOrEmpty(quotedTarget) && !target.Equals(quotedTarget))
		{
			target = quotedTarget;
		}

		owner = field.he().OwnerTextBody.Owner as DocumentObject;
		target = target.Replace(BookmarkStart.b("439", 15), BookmarkStart.b("439", 15));

		// An inline target is written directly as an attribute value and is not stored under a
		// generated name.
		writeTargetInline = target.StartsWith(BookmarkStart.b("439", 15))
			|| (field.IsLocal && string.IsNullOrEmpty(fieldCode) && string.IsNullOrEmpty(quotedTarget));

		if (target.IndexOf(BookmarkStart.b("439", 15)) == -1
			&& target.IndexOf(BookmarkStart.b("439", 15)) == -1
			&& target.IndexOf(BookmarkStart.b("439", 15)) == -1
			&& target.IndexOf(BookmarkStart.b("439", 15)) == -1
			&& target.IndexOf(BookmarkStart.b("439", 15)) == -1)
		{
			target = target.Replace(SwitchPrefix + SwitchPrefix, BookmarkStart.b("439", 15));

			// The Length > 2 check keeps the three-character Substring from throwing on short
			// targets.
			if (target.Length > 2 && target.Substring(0, 3) == BookmarkStart.b("439", 15))
			{
				target = target.Remove(0, 3);
			}
			else if (field.IsLocal || field.FormattingString.IndexOf(SwitchPrefix + SwitchPrefix + BookmarkStart.b("439", 15)) != -1)
			{
				target = target.Insert(0, BookmarkStart.b("439", 15));
			}
		}

		if (GetOwningStory(field.he()) is HeaderFooter || isHeaderFooter)
		{
			storyKey = string.Empty;
			// Scans every header/footer map. The last key whose entry is this field's story, or
			// matches headerFooterType while isHeaderFooter is set, wins. With no match, the key
			// stays empty.
			foreach (HeaderFooterType type in headerFooters.Keys)
			{
				Dictionary<string, HeaderFooter> typedHeaderFooters = headerFooters[type];

				foreach (string key in typedHeaderFooters.Keys)
				{
					if (typedHeaderFooters[key] == (GetOwningStory(field) as HeaderFooter)
						|| (typedHeaderFooters[key].Type == headerFooterType && isHeaderFooter))
					{
						storyKey = key;
					}
				}
			}

			// Header/footer targets are stored whether or not they are inline. Dictionary.Add
			// throws if the generated name is already in that story's map.
			Dictionary<string, string> links;
			if (!kly().ContainsKey(storyKey))
			{
				links = new Dictionary<string, string>();
				links.Add(name, target);
				kly().Add(storyKey, links);
			}
			else
			{
				links = groupedValues[storyKey];
				links.Add(name, target);
			}
		}
		else if (!writeTargetInline)
		{
			// Targets in the body, text boxes and table rows share one map. Footnotes and endnotes
			// each have their own, and comments use another.
			if (owner is Section || owner is TextBox || owner is TableRow)
			{
				klv().Add(name, target);
			}
			else if (owner is Footnote)
			{
				if ((owner as Footnote).FootnoteType == FootnoteType.Footnote)
					klw().Add(name, target);
				else
					klx().Add(name, target);
			}
			else if (owner is Comment)
			{
				klu().Add(name, target);
			}
		}

		// Writes either the cleaned field value or the generated name that points to the stored
		// target.
		if (writeTargetInline)
		{
			writer.WriteEncodedAttribute(BookmarkStart.b("439", 15), namespaceMap[BookmarkStart.b("439", 15)], field.Value.Replace(NewLine, string.Empty));
		}
		else
		{
			writer.WriteFullAttribute(BookmarkStart.b("439", 15), BookmarkStart.b("439", 15), namespaceMap[BookmarkStart.b("439", 15)], name);
		}
	}

	private bool HasShapeSibling(Field field)
	{
		if (field.Type != FieldType.FieldHyperlink)
			return false;

		WelriTec.Interface.IDocumentObject current = field;
		int count = 0;

		// Steps at most two siblings ahead. If the chain ends sooner, current is null and the
		// result is true.
		while (count < 2)
		{
			current = current.NextSibling;

			if (current == null)
				break;

			count++;
		}

		if (current is ShapeObject)
			return false;

		return true;
	}

	/// <summary>
	/// Returns false only for database, shape and skip-if fields.
	/// </summary>
	private bool IsDataFieldType(FieldType type)
	{
		if (type == FieldType.FieldDatabase || type == FieldType.FieldShape || type == FieldType.FieldSkipIf)
			return false;

		return true;
	}
}
