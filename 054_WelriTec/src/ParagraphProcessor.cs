/*
 * Turns text ranges into OpenDocument output, acting on the context's current writing stage. In
 * the automatic-style stages it writes run or paragraph styles, and in the body and master-page
 * stages it writes the text itself. Text that holds one of three marker strings is split by
 * markerPattern into segments. Each segment is cloned into a copy of its paragraph inside a cloned
 * section and written on its own. Plain text is split by whitespacePattern into text, runs of
 * spaces, tabs and line breaks. All methods share the WriterContext for the element writer, the
 * stage, the style-pass flag and the span flags.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using System;
using System.Text.RegularExpressions;
using WelriTec.Documents.Converters.OpenDocument.Output;

internal class ParagraphProcessor
{
	private readonly WriterContext context;

	private readonly DefaultStyleWriter styleWriter;

	private readonly ParagraphHelper paragraphHelper;

	/// <summary>
	/// The code reads groups 1 to 3 as the three marker kinds and group 4 as the text around them.
	/// </summary>
	private static readonly Regex markerPattern;

	/// <summary>
	/// WriteText reads group 1 as a tab, group 2 as a line break, group 3 as a run of spaces and
	/// group 5 as ordinary text.
	/// </summary>
	private static readonly Regex whitespacePattern;

	internal ParagraphProcessor(WriterContext A_0)
	{
		context = A_0;
		styleWriter = new DefaultStyleWriter(context);
		paragraphHelper = new ParagraphHelper(context);
	}

	/// <summary>
	/// Writes nothing during the style pass. The span-started flag is cleared at the end, so the
	/// next range starts from a cleared flag.
	/// </summary>
	internal void ProcessParagraph(ParagraphBase A_0)
	{
		if (context.IsStylePass())
		{
			return;
		}
		bool excluded = ParagraphHelper.IsExcluded(A_0.OwnerParagraph);
		// One flag guards both the opening and the closing element, so they stay balanced. The
		// element is skipped for excluded paragraphs and when a span is already open and started.
		bool needsSpan = !excluded && (!context.IsInsideSpan() || !context.IsSpanStarted());
		if (needsSpan)
		{
			WriteBookmarkPair();
		}
		if ((A_0 as TextRange).SkipDocxItem)
		{
			return;
		}
		if (!(A_0 is TextRange))
		{
			return;
		}
		// Separators are normalized before splitting, so the replacement characters are written as
		// ordinary text.
		string text = NormalizeSeparators(((TextRange)A_0).Text);
		WriteText(text);
		if (needsSpan)
		{
			WriteBookmarkEnd();
		}
		context.SetSpanStarted(false);
	}

	/// <summary>
	/// Leaves the element open with the style name from styleWriter as its attribute.
	/// WriteBookmarkEnd must close it afterwards.
	/// </summary>
	internal void WriteBookmarkPair()
	{
		int typeIndex = 8;
		ElementWriter writer = context.GetWriter();
		writer.WriteStartElement(BookmarkStart.b("", typeIndex));
		writer.WriteAttribute(BookmarkStart.b("", typeIndex), styleWriter.GetStyleName());
	}

	internal void WriteBookmarkEnd()
	{
		int typeIndex = 4;
		ElementWriter writer = context.GetWriter();
		writer.WriteEndElement(BookmarkStart.b("", typeIndex));
	}

	/// <summary>
	/// Every path returns Continue, so this visitor never stops the traversal. Ignored or skipped
	/// text, a range with no paragraph, and plain text return before any output.
	/// </summary>
	internal VisitorAction VisitParagraph(ParagraphBase A_0)
	{
		string text = ((TextRange)A_0).Text;
		if (text == PatternStrings.IgnoredText || text == PatternStrings.SkippedText)
		{
			return VisitorAction.Continue;
		}
		Paragraph paragraph = A_0.GetParagraph();
		if (paragraph == null)
		{
			return VisitorAction.Continue;
		}
		bool hasMarker = text.IndexOf(PatternStrings.FirstMarker) != -1
			|| text.IndexOf(PatternStrings.SecondMarker) != -1
			|| text.IndexOf(PatternStrings.ThirdMarker) != -1;
		if (IsPlainText(text, hasMarker))
		{
			return VisitorAction.Continue;
		}
		OpenDocumentWritingStage openDocumentWritingStage = context.GetWritingStage();
		switch (openDocumentWritingStage)
		{
		case OpenDocumentWritingStage.ContentAutomaticStyles:
		case OpenDocumentWritingStage.StylesAutomaticStyles:
			// In the style pass, only marker text gets styles here. Excluded paragraphs and an
			// already started span are skipped, mirroring the guard in ProcessParagraph.
			if (context.IsStylePass() && !hasMarker)
			{
				break;
			}
			if (ParagraphHelper.IsExcluded(paragraph))
			{
				break;
			}
			if (context.IsInsideSpan() && context.IsSpanStarted())
			{
				break;
			}
			if (hasMarker)
			{
				WriteMarkerStyles(A_0);
			}
			else
			{
				styleWriter.Write(A_0);
			}
			break;
		case OpenDocumentWritingStage.ContentBody:
		case OpenDocumentWritingStage.StylesMasterPage:
			if (hasMarker)
			{
				WriteSegments(A_0);
			}
			else
			{
				ProcessParagraph(A_0);
			}
			break;
		// These stages write nothing for text ranges.
		case OpenDocumentWritingStage.ContentBodyTrackedChanges:
		case OpenDocumentWritingStage.StylesStyles:
			break;
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Group 2 writes a paragraph style with flags (false, true), group 1 with (true, false) and
	/// group 3 with (false, false), unless the match sits at an edge of the range. A text segment
	/// in group 4 gets a run style, except in the style pass.
	/// </summary>
	private void WriteMarkerStyles(ParagraphBase A_0)
	{
		if (!(A_0 is TextRange))
		{
			return;
		}
		Paragraph paragraph = A_0.GetParagraph();
		MatchCollection matchCollection = markerPattern.Matches(((TextRange)A_0).Text);
		foreach (Match match in matchCollection)
		{
			bool isMarker = PatternMatcher.HasValue(match.Groups[2].Value)
				|| PatternMatcher.HasValue(match.Groups[1].Value)
				|| PatternMatcher.HasValue(match.Groups[3].Value);
			if (isMarker && !IsAtEdge(A_0, match.Index))
			{
				if (PatternMatcher.HasValue(match.Groups[2].Value))
				{
					styleWriter.Write(paragraph, false, true);
				}
				if (PatternMatcher.HasValue(match.Groups[1].Value))
				{
					styleWriter.Write(paragraph, true, false);
				}
				if (PatternMatcher.HasValue(match.Groups[3].Value))
				{
					styleWriter.Write(paragraph, false, false);
				}
			}
			if (PatternMatcher.HasValue(match.Groups[4].Value) && !context.IsStylePass())
			{
				styleWriter.Write(A_0);
			}
		}
	}

	/// <summary>
	/// The cloned paragraph is added to the cloned section's body before any segment is made. Each
	/// segment clone therefore has a paragraph to hang on.
	/// </summary>
	private void WriteSegments(ParagraphBase A_0)
	{
		Paragraph paragraph = A_0.GetParagraph();
		Section section = paragraph.GetOwnerSection().Clone();
		Paragraph paragraph2 = (Paragraph)paragraph.Clone();
		section.Body.Paragraphs.Add(paragraph2);
		if (!(A_0 is TextRange))
		{
			return;
		}
		MatchCollection matchCollection = markerPattern.Matches(((TextRange)A_0).Text);
		foreach (Match match in matchCollection)
		{
			string text = match.Groups[4].Value;
			bool isMarker = PatternMatcher.HasValue(match.Groups[2].Value)
				|| PatternMatcher.HasValue(match.Groups[1].Value)
				|| PatternMatcher.HasValue(match.Groups[3].Value);
			if (isMarker && !IsAtEdge(A_0, match.Index))
			{
				// A marker that is not at an edge hands the original paragraph to paragraphHelper
				// between segments.
				paragraphHelper.WriteParagraph(paragraph);
			}
			if (PatternMatcher.HasValue(text))
			{
				// Each text segment is a clone of the range, so it keeps the range's formatting,
				// and only its Text is replaced with the segment.
				ParagraphBase paragraphBase = (ParagraphBase)A_0.Clone();
				paragraph2.ChildObjects.Add(paragraphBase);
				if (paragraphBase is TextRange)
				{
					((TextRange)paragraphBase).Text = text;
				}
				ProcessParagraph(paragraphBase);
			}
		}
	}

	/// <summary>
	/// Returns true for index 0 with no previous sibling, or for the last character with no next
	/// sibling. It also returns true at any index when the next sibling is a FieldMark. Example:
	/// text of length 5, index 4 and no next sibling gives true.
	/// </summary>
	private bool IsAtEdge(ParagraphBase A_0, int A_1)
	{
		if (!(A_0 is TextRange))
		{
			return false;
		}
		string text = ((TextRange)A_0).Text;
		if (A_1 == 0 && A_0.PreviousSibling == null)
		{
			return true;
		}
		if (A_0.NextSibling is FieldMark)
		{
			return true;
		}
		if (A_1 != text.Length - 1)
		{
			return false;
		}
		return A_0.NextSibling == null;
	}

	private void WriteText(string A_0)
	{
		ElementWriter writer = context.GetWriter();
		// For each match, the text is written first, then spaces, then a tab, then a line break.
		foreach (Match match in whitespacePattern.Matches(A_0))
		{
			string text = match.Groups[5].Value;
			if (PatternMatcher.HasValue(text))
			{
				writer.WriteText(text);
			}
			string spaces = match.Groups[3].Value;
			if (PatternMatcher.HasValue(spaces))
			{
				WriteSpaces(spaces.Length);
			}
			if (PatternMatcher.HasValue(match.Groups[1].Value))
			{
				WriteTab();
			}
			if (PatternMatcher.HasValue(match.Groups[2].Value))
			{
				writer.WriteRaw(BookmarkStart.b("", 6));
			}
		}
	}

	private void WriteTab()
	{
		int typeIndex = 7;
		ElementWriter writer = context.GetWriter();
		writer.WriteRaw(BookmarkStart.b("", typeIndex));
	}

	/// <summary>
	/// A count of zero or less writes nothing. A count of 1 writes the template unformatted, while
	/// larger counts fill the template with the count. Example: 3 spaces gives
	/// string.Format(template, 3).
	/// </summary>
	private void WriteSpaces(int A_0)
	{
		int num = 14;
		if (A_0 <= 0)
		{
			return;
		}
		if (A_0 == 1)
		{
			context.GetWriter().WriteRaw(BookmarkStart.b("", num));
			return;
		}
		context.GetWriter().WriteRaw(string.Format(BookmarkStart.b("", num), A_0));
	}

	/// <summary>
	/// Maps U+001E to the non-breaking hyphen U+2011 and U+001F to the soft hyphen U+00AD. Null is
	/// returned unchanged.
	/// </summary>
	internal static string NormalizeSeparators(string A_0)
	{
		if (A_0 != null)
		{
			A_0 = A_0.Replace('\u001E', '\u2011');
			A_0 = A_0.Replace('\u001F', '\u00AD');
		}
		return A_0;
	}

	/// <summary>
	/// Text counts as plain only when the writer's Filter yields no value and it has no marker,
	/// line break or tab.
	/// </summary>
	private bool IsPlainText(string A_0, bool A_1)
	{
		if (PatternMatcher.HasValue(context.GetWriter().Filter(A_0)))
		{
			return false;
		}
		if (A_1)
		{
			return false;
		}
		if (A_0.IndexOf(PatternStrings.LineBreak) != -1)
		{
			return false;
		}
		return A_0.IndexOf(PatternStrings.Tab) == -1;
	}

	/// <summary>
	/// Both patterns are built by joining fixed fragments around the marker or whitespace strings.
	/// Singleline lets "." match newlines too.
	/// </summary>
	static ParagraphProcessor()
	{
		string[] array = new string[11];
		array[0] = BookmarkStart.b("", 18);
		array[1] = PatternStrings.FirstMarker;
		array[2] = BookmarkStart.b("", 18);
		array[3] = PatternStrings.SecondMarker;
		array[4] = BookmarkStart.b("", 18);
		array[5] = PatternStrings.ThirdMarker;
		array[6] = BookmarkStart.b("", 18);
		array[7] = PatternStrings.FirstMarker;
		array[8] = PatternStrings.SecondMarker;
		array[9] = PatternStrings.ThirdMarker;
		array[10] = BookmarkStart.b("", 18);
		markerPattern = new Regex(string.Concat(array), RegexOptions.Compiled | RegexOptions.Singleline);
		string[] array2 = new string[11];
		array2[0] = BookmarkStart.b("", 18);
		array2[1] = PatternStrings.Tab;
		array2[2] = BookmarkStart.b("", 18);
		array2[3] = PatternStrings.LineBreak;
		array2[4] = BookmarkStart.b("", 18);
		array2[5] = PatternStrings.Space;
		array2[6] = BookmarkStart.b("", 18);
		array2[7] = PatternStrings.Tab;
		array2[8] = PatternStrings.Space;
		array2[9] = PatternStrings.LineBreak;
		array2[10] = BookmarkStart.b("", 18);
		whitespacePattern = new Regex(string.Concat(array2), RegexOptions.Compiled | RegexOptions.Singleline);
	}
}
