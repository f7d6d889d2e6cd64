/*
 * Turns paragraph text runs into writer output, adding bookmark marks around runs and sending
 * field-character runs down their own paths. HandleParagraph is the entry point: it drops
 * placeholder, empty or ignorable runs, then picks a path from the context's channel. On body
 * channels it writes field marks or the whole range through the CommentWriter; on field channels
 * it copies the run or passes it to ProcessParagraph. ProcessParagraph wraps the normalized run
 * text between InsertBookmark and InsertStartBookmark while no bookmark has been written in the
 * current scope. PageMetrics only holds page width, height and two flags.
 */
using System;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ParagraphBookmarker
{
	private const int FieldCharAGroup = 1;

	private const int FieldCharBGroup = 2;

	private const int FieldCharCGroup = 3;

	private const int FieldTextGroup = 4;

	private const int BreakGroup = 1;

	private const int SpecialCharGroup = 2;

	private const int SpaceGroup = 3;

	private const int TextGroup = 5;

	/// <summary>
	/// Shared with the CommentWriter and ParagraphHelper built in the constructor, so all three
	/// read and change the same document state.
	/// </summary>
	private readonly DocumentContext2 context;

	private readonly CommentWriter commentWriter;

	private readonly ParagraphHelper paragraphHelper;

	private static readonly Regex fieldCharPattern;

	private static readonly Regex textPattern;

	internal ParagraphBookmarker(DocumentContext2 A_0)
	{
		this.context = A_0;
		this.commentWriter = new CommentWriter(this.context);
		this.paragraphHelper = new ParagraphHelper(this.context);
	}

	/// <summary>
	/// Does nothing while the context is suspended. Runs that are not TextRange, or are flagged
	/// SkipDocxItem, may still get the opening bookmark but write no text and leave the range-open
	/// flag alone.
	/// </summary>
	internal void ProcessParagraph(ParagraphBase A_0)
	{
		if (this.context.IsSuspended())
		{
			return;
		}
		bool flag = ParagraphHelper.IsEmptyParagraph(A_0.OwnerParagraph);
		if (!flag && (!this.context.InBookmarkScope() || !this.context.IsBookmarkWritten()))
		{
			this.InsertBookmark();
		}
		TextRange textRange = A_0 as TextRange;
		if (textRange == null || textRange.SkipDocxItem)
		{
			return;
		}
		string text = ParagraphBookmarker.NormalizeSeparators(textRange.Text);
		this.WriteText(text);
		// The same condition is checked again after the text is written, so the closing mark
		// follows the text only when the scope still has no written bookmark.
		if (!flag && (!this.context.InBookmarkScope() || !this.context.IsBookmarkWritten()))
		{
			this.InsertStartBookmark();
		}
		this.context.SetRangeOpen(false);
	}

	/// <summary>
	/// Each call takes a new name from the CommentWriter, so repeated calls give distinct bookmark
	/// names.
	/// </summary>
	internal void InsertBookmark()
	{
		DocumentWriter documentWriter = this.context.GetWriter();
		documentWriter.WriteSignature("\u0013");
		documentWriter.WriteSignature("\u0013", this.commentWriter.NextName());
	}

	internal void InsertStartBookmark()
	{
		this.context.GetWriter().WriteHeading("\u0013");
	}

	/// <summary>
	/// The argument must be a TextRange; the cast throws otherwise. Every path returns
	/// WriteResult.None, so the work is done only through the writer calls.
	/// </summary>
	internal WriteResult HandleParagraph(ParagraphBase A_0)
	{
		string text = ((TextRange)A_0).Text;
		if (text == Markers.PlaceholderA)
		{
			return WriteResult.None;
		}
		if (text == Markers.PlaceholderB)
		{
			return WriteResult.None;
		}
		Paragraph paragraph = A_0.GetOwnerParagraph();
		if (paragraph == null)
		{
			return WriteResult.None;
		}
		// True when the run holds any of the three field characters; such runs skip the suspension
		// and ignorable-text checks below.
		bool flag = text.IndexOf(Markers.FieldCharA) != -1 || text.IndexOf(Markers.FieldCharB) != -1 || text.IndexOf(Markers.FieldCharC) != -1;
		if (this.IsIgnorable(text, flag))
		{
			return WriteResult.None;
		}
		switch (this.context.GetChannel())
		{
		case Channel.Body:
		case Channel.Nested:
			// A suspended context still lets field-character runs through, so field boundaries are
			// tracked while other text is dropped.
			if (this.context.IsSuspended() && !flag)
			{
				return WriteResult.None;
			}
			if (ParagraphHelper.IsEmptyParagraph(paragraph))
			{
				return WriteResult.None;
			}
			if (this.context.InBookmarkScope() && this.context.IsBookmarkWritten())
			{
				return WriteResult.None;
			}
			if (flag)
			{
				this.WriteFieldMarks(A_0);
			}
			else
			{
				this.commentWriter.WriteRange(A_0);
			}
			return WriteResult.None;
		case Channel.BodyField:
		case Channel.NestedField:
			if (flag)
			{
				this.WriteFieldCopy(A_0);
			}
			else
			{
				this.ProcessParagraph(A_0);
			}
			return WriteResult.None;
		default:
			return WriteResult.None;
		}
	}

	/// <summary>
	/// For each regex match, writes one field mark per field-character group found, in the order
	/// group 2, 1, 3. A match that IsAtBoundary reports as sitting on a run edge writes no marks.
	/// Captured text (group 4) rewrites the whole run, not just the capture, unless the context is
	/// suspended.
	/// </summary>
	private void WriteFieldMarks(ParagraphBase A_0)
	{
		if (!(A_0 is TextRange))
		{
			return;
		}
		Paragraph paragraph = A_0.GetOwnerParagraph();
		MatchCollection matchCollection = ParagraphBookmarker.fieldCharPattern.Matches(((TextRange)A_0).Text);
		foreach (Match match in matchCollection)
		{
			bool flag = SupportUtils.HasText(match.Groups[2].Value) || SupportUtils.HasText(match.Groups[1].Value) || SupportUtils.HasText(match.Groups[3].Value);
			if (flag && !this.IsAtBoundary(A_0, match.Index))
			{
				if (SupportUtils.HasText(match.Groups[2].Value))
				{
					this.commentWriter.WriteFieldMark(paragraph, false, true);
				}
				if (SupportUtils.HasText(match.Groups[1].Value))
				{
					this.commentWriter.WriteFieldMark(paragraph, true, false);
				}
				if (SupportUtils.HasText(match.Groups[3].Value))
				{
					this.commentWriter.WriteFieldMark(paragraph, false, false);
				}
			}
			if (SupportUtils.HasText(match.Groups[4].Value) && !this.context.IsSuspended())
			{
				this.commentWriter.WriteRange(A_0);
			}
		}
	}

	/// <summary>
	/// Appends a clone of the owner paragraph to a clone of its section. For each match, it splits
	/// the original paragraph at a field character that is not on a run edge. It also clones the
	/// run with just the captured text, adds it to the copied paragraph and passes it to
	/// ProcessParagraph.
	/// </summary>
	private void WriteFieldCopy(ParagraphBase A_0)
	{
		Paragraph paragraph = A_0.GetOwnerParagraph();
		Section section = paragraph.GetOwnerSection().Clone();
		Paragraph paragraph2 = (Paragraph)paragraph.Clone();
		section.Body.Paragraphs.Add(paragraph2);
		if (!(A_0 is TextRange))
		{
			return;
		}
		MatchCollection matchCollection = ParagraphBookmarker.fieldCharPattern.Matches(((TextRange)A_0).Text);
		foreach (Match match in matchCollection)
		{
			string text = match.Groups[4].Value;
			bool flag = SupportUtils.HasText(match.Groups[2].Value) || SupportUtils.HasText(match.Groups[1].Value) || SupportUtils.HasText(match.Groups[3].Value);
			if (flag && !this.IsAtBoundary(A_0, match.Index))
			{
				this.paragraphHelper.SplitParagraph(paragraph);
			}
			if (SupportUtils.HasText(text))
			{
				ParagraphBase paragraphBase = (ParagraphBase)A_0.Clone();
				paragraph2.ChildObjects.Add(paragraphBase);
				if (paragraphBase is TextRange)
				{
					((TextRange)paragraphBase).Text = text;
				}
				this.ProcessParagraph(paragraphBase);
			}
		}
	}

	/// <summary>
	/// True when the match starts the first run, when the next sibling is a FieldMark whatever the
	/// index, or when the match is on the last character of the last run. Example: text "abcde",
	/// match index 4, no next sibling, gives true.
	/// </summary>
	private bool IsAtBoundary(ParagraphBase A_0, int A_1)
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

	/// <summary>
	/// For each match, writes in a fixed order: escaped text (group 5), then the spaces by count
	/// (group 3), a break (group 1) and a special char (group 2).
	/// </summary>
	private void WriteText(string A_0)
	{
		DocumentWriter documentWriter = this.context.GetWriter();
		MatchCollection matchCollection = ParagraphBookmarker.textPattern.Matches(A_0);
		foreach (Match match in matchCollection)
		{
			string text = match.Groups[5].Value;
			if (SupportUtils.HasText(text))
			{
				documentWriter.WriteEscaped(text);
			}
			string spaces = match.Groups[3].Value;
			if (SupportUtils.HasText(spaces))
			{
				this.WriteSpaces(spaces.Length);
			}
			if (SupportUtils.HasText(match.Groups[1].Value))
			{
				this.WriteBreak();
			}
			if (SupportUtils.HasText(match.Groups[2].Value))
			{
				documentWriter.WriteRaw("\u0013");
			}
		}
	}

	private void WriteBreak()
	{
		this.context.GetWriter().WriteRaw("\u0013");
	}

	private void WriteSpaces(int A_0)
	{
		if (A_0 <= 0)
		{
			return;
		}
		if (A_0 == 1)
		{
			this.context.GetWriter().WriteRaw("\u0013");
		}
		else
		{
			this.context.GetWriter().WriteRaw(string.Format("\u0013", A_0));
		}
	}

	private void WriteMarker()
	{
		this.context.GetWriter().WriteRaw("\u0013");
	}

	/// <summary>
	/// Maps the control chars U+001E to the non-breaking hyphen U+2011 and U+001F to the soft
	/// hyphen U+00AD. A null input is returned unchanged.
	/// </summary>
	internal static string NormalizeSeparators(string A_0)
	{
		if (A_0 != null)
		{
			A_0 = A_0.Replace('\u001E', '‑');
			A_0 = A_0.Replace('\u001F', '\u00ad');
		}
		return A_0;
	}

	/// <summary>
	/// A run is ignorable only when its sanitized text is empty, it has no field characters, and it
	/// holds neither break char.
	/// </summary>
	private bool IsIgnorable(string A_0, bool A_1)
	{
		if (SupportUtils.HasText(this.context.GetWriter().Sanitize(A_0)))
		{
			return false;
		}
		if (A_1)
		{
			return false;
		}
		if (A_0.IndexOf(Markers.BreakCharB) != -1)
		{
			return false;
		}
		return A_0.IndexOf(Markers.BreakCharA) == -1;
	}

	/// <summary>
	/// Builds both patterns once per type. Singleline lets '.' match newlines too.
	/// </summary>
	static ParagraphBookmarker()
	{
		string pattern = "\u0013" + Markers.FieldCharA + "\u0014" + Markers.FieldCharB + "\u0014" + Markers.FieldCharC + "\u0014" + Markers.FieldCharA + Markers.FieldCharB + Markers.FieldCharC + "\u0015";
		ParagraphBookmarker.fieldCharPattern = new Regex(pattern, RegexOptions.Compiled | RegexOptions.Singleline);
		string pattern2 = "\u0013" + Markers.BreakCharA + "\u000b" + Markers.BreakCharB + "\u000e" + Markers.SpaceChar + "\u000f" + Markers.BreakCharA + Markers.SpaceChar + Markers.BreakCharB + "\u000f";
		ParagraphBookmarker.textPattern = new Regex(pattern2, RegexOptions.Compiled | RegexOptions.Singleline);
	}
}

/// <summary>
/// Holds page width, height and visible and locked flags as plain values, with no checks on what is
/// set.
/// </summary>
internal class PageMetrics
{
	private double width;

	private double height;

	private bool isVisible;

	private bool isLocked;

	internal double Width
	{
		get
		{
			return this.width;
		}
		set
		{
			this.width = value;
		}
	}

	internal double Height
	{
		get
		{
			return this.height;
		}
		set
		{
			this.height = value;
		}
	}

	internal bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	internal bool IsLocked
	{
		get
		{
			return this.isLocked;
		}
		set
		{
			this.isLocked = value;
		}
	}

	public PageMetrics()
	{
	}
}
