/*
 * Replaces regex matches in a paragraph's text or in inline structured-document-tag content, then
 * adjusts the StartPos and TextLength of the text ranges holding that text so they match the
 * edited string. For each match, ReplaceInParagraph and ReplaceInSdtContent resize the range
 * containing it, trim or merge the range that follows, and shift every later item by the length
 * change. After that they descend into nested bodies, inline tags and hyperlink fields. The
 * document's ReplaceFirst flag stops the work after the first counted match. The selection methods
 * walk an array from last to first, dropping paragraphs left empty, and act on the first
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class RegexTextReplacer
{
	/// <summary>
	/// ThreadStatic gives each thread its own field, starting as null, so GetSharedInstance creates
	/// at most one instance per thread.
	/// </summary>
	[ThreadStatic]
	public static RegexTextReplacer SharedInstance;

	public static RegexTextReplacer GetSharedInstance()
	{
		if (SharedInstance == null)
		{
			SharedInstance = new RegexTextReplacer();
		}
		return SharedInstance;
	}

	/// <summary>
	/// Returns the number of matches in the paragraph text plus the count from nested items. With
	/// ReplaceFirst set, only the first match is edited, but the returned count is still the full
	/// number of matches found.
	/// </summary>
	public int ReplaceInParagraph(Paragraph paragraph, Regex pattern, string replacement)
	{
		string text = paragraph.Text;
		// Matches are found once, on the unedited text, so every later match index must be
		// corrected by the running offset.
		MatchCollection matchCollection = pattern.Matches(text);
		if (matchCollection.Count > 0)
		{
			int offset = 0;
			int lengthDelta = 0;
			int replacementLength = replacement.Length;
			int matchStart = 0;
			int matchLength = 0;
			foreach (Match match in matchCollection)
			{
				// For example, replacing two 5-character matches at 2 and 10 with "abc" gives a
				// delta of -2, so the second match is edited at 8.
				matchStart = match.Index + offset;
				matchLength = match.Length;
				lengthDelta = replacementLength - match.Length;
				paragraph.ᜀ(matchStart, matchLength, replacement);
				int rangeIndex = dz.ᜀ(paragraph, matchStart + 1, out TextRange range);
				int rangeEnd = range.StartPos + range.TextLength;
				range.SafeText = false;
				// If the range runs past the end of the match, only its length changes. Otherwise
				// the match runs into later items, and the range after the match end must be
				// trimmed.
				if (rangeEnd > matchStart + matchLength)
				{
					range.TextLength += lengthDelta;
				}
				else
				{
					this.FindRangeAfter(paragraph, matchStart + matchLength, rangeIndex + 1, out TextRange nextRange);
					int matchEnd = matchStart + matchLength;
					if (nextRange != null)
					{
						// Worked example: a match spans 4 to 10, the replacement has length 2
						// (delta -4), and the next range starts at 8 with length 5. That range
						// keeps length 3 and starts at 6. A current range starting at 0 gets
						// length 6, which is the 4 characters before the match plus the
						// replacement.
						nextRange.TextLength -= matchEnd - nextRange.StartPos;
						nextRange.StartPos = matchEnd + lengthDelta;
						// Moving rangeIndex past the already-positioned next range keeps the shift
						// below from moving it a second time.
						rangeIndex++;
					}
					range.TextLength = matchEnd + lengthDelta - range.StartPos;
				}
				// Every item after the touched ranges moves by the length change. Without this,
				// later matches would land on stale positions.
				this.ShiftStartPositions(paragraph, rangeIndex + 1, lengthDelta);
				offset += lengthDelta;
				if (range != null)
				{
					range.ᜱ();
				}
				if (paragraph.Document.ReplaceFirst)
				{
					break;
				}
			}
		}
		int count = matchCollection.Count;
		// Once a match in the text has been found under ReplaceFirst, nested items are not
		// searched.
		if (paragraph.Document.ReplaceFirst && count > 0)
		{
			return count;
		}
		count += ReplaceInParagraphItems(paragraph, pattern, replacement);
		return count;
	}

	/// <summary>
	/// Each item that dz.ᜀ maps to one or more bodies is handled only through those bodies. Inline
	/// tags are handled recursively. Hyperlink fields are counted only when the item two siblings
	/// later is a TextRange whose text already equals the replacement.
	/// </summary>
	private static int ReplaceInParagraphItems(Paragraph paragraph, Regex pattern, string replacement)
	{
		int count = 0;
		foreach (ParagraphBase item in paragraph.Items)
		{
			if (paragraph.Document.ReplaceFirst && count > 0)
			{
				break;
			}
			List<Body> bodies = dz.ᜀ(item);
			if (bodies.Count > 0)
			{
				foreach (Body body in bodies)
				{
					count += body.ᜀ(pattern, replacement);
					// This break leaves only the inner loop; the check at the top of the outer
					// loop then stops the item walk.
					if (paragraph.Document.ReplaceFirst && count > 0)
					{
						break;
					}
				}
				continue;
			}
			DocumentObjectType documentObjectType = item.DocumentObjectType;
			if (documentObjectType == DocumentObjectType.StructureDocumentTagInline)
			{
				count += ReplaceInSdtContent((item as StructureDocumentTagInline).SDTContent, pattern, replacement);
				continue;
			}
			if (documentObjectType != DocumentObjectType.Field)
			{
				continue;
			}
			Field field = item as Field;
			if (field.Type != FieldType.FieldHyperlink || field.NextSibling == null || !(field.NextSibling.NextSibling is TextRange) || !((field.NextSibling.NextSibling as TextRange).Text == replacement))
			{
				continue;
			}
			// Both the code and the displayed value of the field are rewritten, and the field
			// counts as one replacement.
			field.Code = pattern.Replace(field.Code, replacement);
			field.FieldValue = pattern.Replace(field.Value, replacement);
			count++;
		}
		return count;
	}

	/// <summary>
	/// Follows the same steps as ReplaceInParagraph, using the owner paragraph's document for the
	/// ReplaceFirst flag.
	/// </summary>
	internal static int ReplaceInSdtContent(SDTInlineContent content, Regex pattern, string replacement)
	{
		Paragraph owner = content.OwnerParagraph;
		string text = content.Text;
		MatchCollection matchCollection = pattern.Matches(text);
		if (matchCollection.Count > 0)
		{
			int offset = 0;
			int lengthDelta = 0;
			int replacementLength = replacement.Length;
			int matchStart = 0;
			int matchLength = 0;
			foreach (Match match in matchCollection)
			{
				matchStart = match.Index + offset;
				matchLength = match.Length;
				lengthDelta = replacementLength - match.Length;
				content.ᜀ(matchStart, matchLength, replacement);
				int rangeIndex = dz.ᜀ(content, matchStart + 1, out TextRange range);
				int rangeEnd = range.StartPos + range.TextLength;
				range.SafeText = false;
				// The following range is trimmed only when the next sibling is missing or is a
				// text range. Otherwise only this range's length changes.
				if (rangeEnd <= matchStart + matchLength && (range.NextSibling == null || range.NextSibling.DocumentObjectType == DocumentObjectType.TextRange))
				{
					FindRangeAfter(content, matchStart + matchLength, rangeIndex + 1, out TextRange nextRange);
					int matchEnd = matchStart + matchLength;
					if (nextRange != null)
					{
						nextRange.TextLength -= matchEnd - nextRange.StartPos;
						nextRange.StartPos = matchEnd + lengthDelta;
						rangeIndex++;
					}
					range.TextLength = matchEnd + lengthDelta - range.StartPos;
				}
				else
				{
					range.TextLength += lengthDelta;
				}
				ShiftStartPositions(content, rangeIndex + 1, lengthDelta);
				offset += lengthDelta;
				if (owner.Document.ReplaceFirst)
				{
					break;
				}
			}
		}
		int count = matchCollection.Count;
		if (owner.Document.ReplaceFirst && count > 0)
		{
			return count;
		}
		count += ReplaceInSdtItems(content, pattern, replacement);
		return count;
	}

	/// <summary>
	/// Mirrors ReplaceInParagraphItems for the items of inline tag content.
	/// </summary>
	private static int ReplaceInSdtItems(SDTInlineContent content, Regex pattern, string replacement)
	{
		int count = 0;
		Paragraph owner = content.OwnerParagraph;
		foreach (ParagraphBase item in content.Items)
		{
			if (owner.Document.ReplaceFirst && count > 0)
			{
				break;
			}
			List<Body> bodies = dz.ᜀ(item);
			if (bodies.Count > 0)
			{
				foreach (Body body in bodies)
				{
					count += body.ᜀ(pattern, replacement);
					if (owner.Document.ReplaceFirst && count > 0)
					{
						break;
					}
				}
				continue;
			}
			DocumentObjectType documentObjectType = item.DocumentObjectType;
			if (documentObjectType == DocumentObjectType.StructureDocumentTagInline)
			{
				count += ReplaceInSdtContent((item as StructureDocumentTagInline).SDTContent, pattern, replacement);
				continue;
			}
			if (documentObjectType != DocumentObjectType.Field)
			{
				continue;
			}
			Field field = item as Field;
			if (field.Type != FieldType.FieldHyperlink || field.NextSibling == null || !(field.NextSibling.NextSibling is TextRange) || !((field.NextSibling.NextSibling as TextRange).Text == replacement))
			{
				continue;
			}
			field.Code = pattern.Replace(field.Code, replacement);
			field.FieldValue = pattern.Replace(field.Value, replacement);
			count++;
		}
		return count;
	}

	/// <summary>
	/// Selections from the last one down to index 1 are processed and their emptied paragraphs
	/// removed. The first selection is skipped by the loop and instead receives the whole text as
	/// one range.
	/// </summary>
	internal void SetSelectionsText(TextSelection[] selections, string text)
	{
		if (selections == null || selections.Length == 0)
		{
			return;
		}
		TextSelection textSelection = null;
		TextRange oneRange = null;
		int index = selections.Length - 1;
		while (index > 0)
		{
			textSelection = selections[index];
			textSelection.ᜄ();
			RemoveEmptyParagraph(textSelection);
			index--;
		}
		textSelection = selections[0];
		oneRange = textSelection.GetAsOneRange();
		oneRange.Text = text;
	}

	internal void ApplySelectionFormat(TextSelection[] selections, TextSelection source)
	{
		if (selections == null || selections.Length == 0)
		{
			return;
		}
		TextSelection textSelection = null;
		int index = selections.Length - 1;
		// Unlike SetSelectionsText, this loop includes index 0. The position returned for that
		// selection is where the source format is applied.
		while (index >= 0)
		{
			textSelection = selections[index];
			int position = textSelection.ᜄ();
			if (index != 0)
			{
				RemoveEmptyParagraph(textSelection);
			}
			else
			{
				Paragraph paragraph = textSelection.OwnerParagraph;
				// Content inside an inline tag is targeted through the tag content rather than the
				// paragraph.
				if (textSelection.OwnerSDTInlineContent != null)
				{
					source.ᜀ(textSelection.OwnerSDTInlineContent, position, false, (CharacterFormat)null);
				}
				else
				{
					source.ᜀ(paragraph, position, false, (CharacterFormat)null);
				}
			}
			index--;
		}
	}

	/// <summary>
	/// Works like ApplySelectionFormat, but pastes bodyPart into the first selection's text body at
	/// its paragraph's index and position.
	/// </summary>
	internal void PasteSelections(TextSelection[] selections, TextBodyPart bodyPart)
	{
		if (selections == null || selections.Length == 0)
		{
			return;
		}
		TextSelection textSelection = null;
		int index = selections.Length - 1;
		while (index >= 0)
		{
			textSelection = selections[index];
			int position = textSelection.ᜄ();
			if (index != 0)
			{
				RemoveEmptyParagraph(textSelection);
			}
			else
			{
				Paragraph paragraph = textSelection.OwnerParagraph;
				bodyPart.PasteAt((IBody)paragraph.OwnerTextBody, paragraph.ស(), position);
			}
			index--;
		}
	}

	private void RemoveEmptyParagraph(TextSelection selection)
	{
		Paragraph ownerParagraph = selection.OwnerParagraph;
		// A paragraph is removed only when it has no items left, so paragraphs that still hold
		// bookmarks or other items stay.
		if (ownerParagraph.Items.Count == 0)
		{
			ownerParagraph.RemoveSelf();
		}
	}

	private void FindRangeAfter(Paragraph paragraph, int position, int startIndex, out TextRange range)
	{
		FindRangeAfter(paragraph.Items, position, startIndex, out range);
	}

	private static void FindRangeAfter(SDTInlineContent content, int position, int startIndex, out TextRange range)
	{
		FindRangeAfter(content.Items, position, startIndex, out range);
	}

	/// <summary>
	/// Starting at startIndex, this finds the first text range ending past position. It returns
	/// null when a non-text, non-bookmark item is reached first. When a range ends exactly at
	/// position, it returns whatever text range then sits at that index.
	/// </summary>
	private static void FindRangeAfter(ParagraphItemCollection items, int position, int startIndex, out TextRange range)
	{
		int endPos = 0;
		bool reachedPosition = false;
		range = null;
		int index = startIndex;
		// index never advances; every pass calls items.ᜀ at the same index.
		while (index < items.Count)
		{
			range = items[index] as TextRange;
			if (range != null)
			{
				endPos = range.StartPos + range.TextLength;
				if (endPos > position)
				{
					return;
				}
				if (endPos == position)
				{
					reachedPosition = true;
				}
			}
			else if (!(items[index] is BookmarkEnd) && !(items[index] is BookmarkStart))
			{
				return;
			}
			items.ᜀ(index);
			if (reachedPosition)
			{
				range = index < items.Count ? items[index] as TextRange : null;
				return;
			}
		}
	}

	private void ShiftStartPositions(Paragraph paragraph, int startIndex, int delta)
	{
		ShiftStartPositions(paragraph.Items, startIndex, delta);
	}

	private static void ShiftStartPositions(SDTInlineContent content, int startIndex, int delta)
	{
		ShiftStartPositions(content.Items, startIndex, delta);
	}

	/// <summary>
	/// Every item from startIndex to the end is moved by delta, including bookmarks and other
	/// non-text items.
	/// </summary>
	private static void ShiftStartPositions(ParagraphItemCollection items, int startIndex, int delta)
	{
		int index = startIndex;
		for (int count = items.Count; index < count; index++)
		{
			ParagraphBase item = items[index];
			item.StartPos += delta;
		}
	}
}
