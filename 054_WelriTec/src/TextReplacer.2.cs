/*
 * Runs a regex replacement over the text of a paragraph or of inline structured-tag content,
 * keeping each text range's start position and length in step with the new text. It also applies
 * edits across a list of text selections. Matches are collected once from the full text, and each
 * one is applied at its shifted index. The range holding the match is then resized, ranges the
 * match spilled into are handled by FindNextTextRange, and every later item is moved by
 * ShiftStartPositions. After the text itself, child items are searched: nested bodies, inline tag
 * content and hyperlink fields. The document's ReplaceFirst flag stops the work after the first
 * hit at each level.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using WelriTec.Documents.OleStructures;

internal class TextReplacer
{
	/// <summary>
	/// ThreadStatic gives each thread its own instance, so get_Instance creates one lazily the
	/// first time a thread finds the field null.
	/// </summary>
	[ThreadStatic]
	public static TextReplacer Instance;

	public static TextReplacer get_Instance()
	{
		if (Instance == null)
		{
			Instance = new TextReplacer();
		}

		return Instance;
	}

	public int ReplaceInParagraph(WelriTec.Documents.Paragraph paragraph, System.Text.RegularExpressions.Regex pattern, string replacement)
	{
		string text = paragraph.Text;
		System.Text.RegularExpressions.MatchCollection matches = pattern.Matches(text);
		if (matches.Count > 0)
		{
			// Match indices refer to the text as it was before any replacement, so offset collects
			// the sum of earlier length changes. For example, replacing "ab" with "xyz" gives
			// delta 1, so a second match at original index 10 is applied at 11.
			int offset = 0;
			int replacementLength = replacement.Length;
			foreach (System.Text.RegularExpressions.Match match in matches)
			{
				int matchStart = match.Index + offset;
				int matchLength = match.Length;
				int lengthDelta = replacementLength - match.Length;
				paragraph.bzu(matchStart, matchLength, replacement);
				WelriTec.Fields.TextRange range;
				// The range is looked up at one position past the match start.
				int rangeIndex = TextSearch.FindInParagraph(paragraph, matchStart + 1, out range);
				int rangeEnd = range.StartPos + range.TextLength;
				range.SafeText = false;
				// If the range ends after the replaced span, the match lies within it and only its
				// length changes by lengthDelta.
				if (rangeEnd > matchStart + matchLength)
				{
					range.TextLength += lengthDelta;
				}
				else
				{
					// The match runs past the end of this range. The following range, if one is
					// returned, loses the part the match covered. Example: match 5..10 with a
					// replacement of length 3 (delta -2), and a next range at 8 with length 6. It
					// becomes start 8, length 4, and a range starting at 2 gets length 10-2-2=6,
					// ending at 8.
					WelriTec.Fields.TextRange nextRange;
					FindNextTextRange(paragraph, matchStart + matchLength, rangeIndex + 1, out nextRange);
					int replacedEnd = matchStart + matchLength;
					if (nextRange != null)
					{
						nextRange.TextLength -= replacedEnd - nextRange.StartPos;
						nextRange.StartPos = replacedEnd + lengthDelta;
						// The next range is already positioned, so rangeIndex moves past it and
						// the shift below leaves it alone.
						rangeIndex++;
					}

					range.TextLength = replacedEnd + lengthDelta - range.StartPos;
				}

				// Every item after the edited ranges moves by the same delta so later StartPos
				// values match the new text.
				ShiftStartPositions(paragraph, rangeIndex + 1, lengthDelta);
				offset += lengthDelta;
				if (range != null)
				{
					range.com();
				}

				if (paragraph.Document.ReplaceFirst)
				{
					break;
				}
			}
		}

		int count = matches.Count;
		// With ReplaceFirst and a hit in the text, child items are not visited.
		if (paragraph.Document.ReplaceFirst && count > 0)
		{
			return count;
		}

		count += ReplaceInChildItems(paragraph, pattern, replacement);
		return count;
	}

	/// <summary>
	/// Adds up replacements made below the paragraph: in each body gathered from an item, in inline
	/// tag content by recursion, and in hyperlink fields.
	/// </summary>
	private static int ReplaceInChildItems(WelriTec.Documents.Paragraph paragraph, System.Text.RegularExpressions.Regex pattern, string replacement)
	{
		int count = 0;
		foreach (WelriTec.Fields.ParagraphBase item in paragraph.Items)
		{
			if (paragraph.Document.ReplaceFirst && count > 0)
			{
				break;
			}

			List<WelriTec.Body> bodies = TextSearch.CollectBodies(item);
			if (bodies.Count > 0)
			{
				foreach (WelriTec.Body body in bodies)
				{
					count += body.aiw(pattern, replacement);
					if (paragraph.Document.ReplaceFirst && count > 0)
					{
						break;
					}
				}
			}
			else
			{
				WelriTec.Documents.DocumentObjectType documentObjectType = item.DocumentObjectType;
				if (documentObjectType == WelriTec.Documents.DocumentObjectType.StructureDocumentTagInline)
				{
					count += ReplaceInSdtContent((item as WelriTec.Documents.StructureDocumentTagInline).SDTContent, pattern, replacement);
				}
				else if (documentObjectType == WelriTec.Documents.DocumentObjectType.Field)
				{
					WelriTec.Fields.Field field = item as WelriTec.Fields.Field;
					// A hyperlink field is rewritten only when the item two siblings after it is a
					// text range whose text already equals the replacement. Its code and value
					// then both get the pattern applied, and it counts as one replacement however
					// many matches they held.
					if (field.Type == WelriTec.FieldType.FieldHyperlink
						&& field.NextSibling != null
						&& field.NextSibling.NextSibling is WelriTec.Fields.TextRange
						&& (field.NextSibling.NextSibling as WelriTec.Fields.TextRange).Text == replacement)
					{
						field.Code = pattern.Replace(field.Code, replacement);
						field.FieldValue = pattern.Replace(field.Value, replacement);
						count++;
					}
				}
			}
		}

		return count;
	}

	internal static int ReplaceInSdtContent(WelriTec.Documents.SDTInlineContent content, System.Text.RegularExpressions.Regex pattern, string replacement)
	{
		WelriTec.Documents.Paragraph ownerParagraph = content.OwnerParagraph;
		string text = content.Text;
		System.Text.RegularExpressions.MatchCollection matches = pattern.Matches(text);
		if (matches.Count > 0)
		{
			int offset = 0;
			int replacementLength = replacement.Length;
			foreach (System.Text.RegularExpressions.Match match in matches)
			{
				int matchStart = match.Index + offset;
				int matchLength = match.Length;
				int lengthDelta = replacementLength - match.Length;
				content.buo(matchStart, matchLength, replacement);
				WelriTec.Fields.TextRange range;
				int rangeIndex = TextSearch.FindInInlineContent(content, matchStart + 1, out range);
				int rangeEnd = range.StartPos + range.TextLength;
				range.SafeText = false;
				// Unlike the paragraph version, the range is also just lengthened when its next
				// sibling is not a text range, so no following range is trimmed in that case.
				bool extendRange = rangeEnd > matchStart + matchLength
					|| (range.NextSibling != null && range.NextSibling.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TextRange);
				if (extendRange)
				{
					range.TextLength += lengthDelta;
				}
				else
				{
					WelriTec.Fields.TextRange nextRange;
					FindNextTextRange(content, matchStart + matchLength, rangeIndex + 1, out nextRange);
					int replacedEnd = matchStart + matchLength;
					if (nextRange != null)
					{
						nextRange.TextLength -= replacedEnd - nextRange.StartPos;
						nextRange.StartPos = replacedEnd + lengthDelta;
						rangeIndex++;
					}

					range.TextLength = replacedEnd + lengthDelta - range.StartPos;
				}

				ShiftStartPositions(content, rangeIndex + 1, lengthDelta);
				offset += lengthDelta;
				if (ownerParagraph.Document.ReplaceFirst)
				{
					break;
				}
			}
		}

		int count = matches.Count;
		if (ownerParagraph.Document.ReplaceFirst && count > 0)
		{
			return count;
		}

		count += ReplaceInChildItems(content, pattern, replacement);
		return count;
	}

	/// <summary>
	/// Mirrors the paragraph overload for the items of inline content. The ReplaceFirst flag is
	/// read from the owning paragraph's document.
	/// </summary>
	private static int ReplaceInChildItems(WelriTec.Documents.SDTInlineContent content, System.Text.RegularExpressions.Regex pattern, string replacement)
	{
		int count = 0;
		WelriTec.Documents.Paragraph ownerParagraph = content.OwnerParagraph;
		foreach (WelriTec.Fields.ParagraphBase item in content.Items)
		{
			if (ownerParagraph.Document.ReplaceFirst && count > 0)
			{
				break;
			}

			List<WelriTec.Body> bodies = TextSearch.CollectBodies(item);
			if (bodies.Count > 0)
			{
				foreach (WelriTec.Body body in bodies)
				{
					count += body.aiw(pattern, replacement);
					if (ownerParagraph.Document.ReplaceFirst && count > 0)
					{
						break;
					}
				}
			}
			else
			{
				WelriTec.Documents.DocumentObjectType documentObjectType = item.DocumentObjectType;
				if (documentObjectType == WelriTec.Documents.DocumentObjectType.StructureDocumentTagInline)
				{
					count += ReplaceInSdtContent((item as WelriTec.Documents.StructureDocumentTagInline).SDTContent, pattern, replacement);
				}
				else if (documentObjectType == WelriTec.Documents.DocumentObjectType.Field)
				{
					WelriTec.Fields.Field field = item as WelriTec.Fields.Field;
					if (field.Type == WelriTec.FieldType.FieldHyperlink
						&& field.NextSibling != null
						&& field.NextSibling.NextSibling is WelriTec.Fields.TextRange
						&& (field.NextSibling.NextSibling as WelriTec.Fields.TextRange).Text == replacement)
					{
						field.Code = pattern.Replace(field.Code, replacement);
						field.FieldValue = pattern.Replace(field.Value, replacement);
						count++;
					}
				}
			}
		}

		return count;
	}

	internal void ReplaceSelectionsText(WelriTec.Documents.TextSelection[] selections, string text)
	{
		if (selections == null || selections.Length == 0)
		{
			return;
		}

		// Index 0 is skipped here; it receives the new text after the loop. Working from the last
		// selection backward handles later positions before earlier ones.
		for (int i = selections.Length - 1; i > 0; i--)
		{
			WelriTec.Documents.TextSelection selection = selections[i];
			selection.cgo();
			RemoveEmptyParagraph(selection);
		}

		// The first selection is turned into one range and takes the whole new text.
		WelriTec.Fields.TextRange range = selections[0].GetAsOneRange();
		range.Text = text;
	}

	internal void ApplySelectionsTo(WelriTec.Documents.TextSelection[] selections, WelriTec.Documents.TextSelection target)
	{
		if (selections == null || selections.Length == 0)
		{
			return;
		}

		// Index 0 is included. Each later selection's paragraph is cleared if left empty. The
		// first selection's start position returned by cgo is where target is placed, in the
		// inline content if the selection has one, otherwise in the paragraph.
		for (int i = selections.Length - 1; i >= 0; i--)
		{
			WelriTec.Documents.TextSelection selection = selections[i];
			int startPosition = selection.cgo();
			if (i != 0)
			{
				RemoveEmptyParagraph(selection);
			}
			else
			{
				WelriTec.Documents.Paragraph ownerParagraph = selection.OwnerParagraph;
				if (selection.OwnerSDTInlineContent == null)
				{
					target.cgq(ownerParagraph, startPosition, false, (WelriTec.Formatting.CharacterFormat) null);
				}
				else
				{
					target.cgq(selection.OwnerSDTInlineContent, startPosition, false, (WelriTec.Formatting.CharacterFormat) null);
				}
			}
		}
	}

	internal void PasteSelectionsToBody(WelriTec.Documents.TextSelection[] selections, WelriTec.Documents.TextBodyPart bodyPart)
	{
		if (selections == null || selections.Length == 0)
		{
			return;
		}

		// Same order as ApplySelectionsTo. The body part is pasted into the first selection's
		// owning text body at the position returned by cgo.
		for (int i = selections.Length - 1; i >= 0; i--)
		{
			WelriTec.Documents.TextSelection selection = selections[i];
			int startPosition = selection.cgo();
			if (i != 0)
			{
				RemoveEmptyParagraph(selection);
			}
			else
			{
				WelriTec.Documents.Paragraph ownerParagraph = selection.OwnerParagraph;
				bodyPart.PasteAt((WelriTec.Interface.IBody) ownerParagraph.OwnerTextBody, ownerParagraph.adw(), startPosition);
			}
		}
	}

	/// <summary>
	/// The paragraph is removed only when it holds no items at all.
	/// </summary>
	private void RemoveEmptyParagraph(WelriTec.Documents.TextSelection selection)
	{
		WelriTec.Documents.Paragraph ownerParagraph = selection.OwnerParagraph;
		if (ownerParagraph.Items.Count != 0)
		{
			return;
		}

		ownerParagraph.RemoveSelf();
	}

	private void FindNextTextRange(WelriTec.Documents.Paragraph paragraph, int endPosition, int startIndex, out WelriTec.Fields.TextRange nextRange)
	{
		FindNextTextRange(paragraph.Items, endPosition, startIndex, out nextRange);
	}

	private static void FindNextTextRange(WelriTec.Documents.SDTInlineContent content, int endPosition, int startIndex, out WelriTec.Fields.TextRange nextRange)
	{
		FindNextTextRange(content.Items, endPosition, startIndex, out nextRange);
	}

	/// <summary>
	/// Scans items from startIndex looking for the text range that continues past endPosition.
	/// Bookmark starts and ends are passed over, and any other non-text item stops the scan with
	/// nextRange null. A text range ending beyond endPosition is returned as is. Index is not
	/// advanced after wlf; when a range ends exactly at endPosition, the item then at index is
	/// returned if it is a text range.
	/// </summary>
	private static void FindNextTextRange(WelriTec.Collections.ParagraphItemCollection items, int endPosition, int startIndex, out WelriTec.Fields.TextRange nextRange)
	{
		bool reachedEnd = false;
		nextRange = null;
		int index = startIndex;
		while (index < items.Count)
		{
			nextRange = items[index] as WelriTec.Fields.TextRange;
			if (nextRange != null)
			{
				int rangeEnd = nextRange.StartPos + nextRange.TextLength;
				if (rangeEnd > endPosition)
				{
					return;
				}

				if (rangeEnd == endPosition)
				{
					reachedEnd = true;
				}
			}
			else if (!(items[index] is WelriTec.BookmarkEnd) && !(items[index] is WelriTec.BookmarkStart))
			{
				return;
			}

			items.wlf(index);
			if (reachedEnd)
			{
				nextRange = index < items.Count ? items[index] as WelriTec.Fields.TextRange : null;
				return;
			}
		}
	}

	private void ShiftStartPositions(WelriTec.Documents.Paragraph paragraph, int startIndex, int delta)
	{
		ShiftStartPositions(paragraph.Items, startIndex, delta);
	}

	private static void ShiftStartPositions(WelriTec.Documents.SDTInlineContent content, int startIndex, int delta)
	{
		ShiftStartPositions(content.Items, startIndex, delta);
	}

	/// <summary>
	/// Adds delta to StartPos of every item from startIndex to the end. A negative delta moves
	/// items back when the replacement is shorter than the match.
	/// </summary>
	private static void ShiftStartPositions(WelriTec.Collections.ParagraphItemCollection items, int startIndex, int delta)
	{
		int count = items.Count;
		for (int i = startIndex; i < count; i++)
		{
			WelriTec.Fields.ParagraphBase item = items[i];
			item.StartPos += delta;
		}
	}
}
