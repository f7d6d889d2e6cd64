/*
 * Turns text runs into OpenDocument output. VisitParagraph is the entry point for each run and
 * branches on the context's writing stage. In the two automatic-styles stages it writes style data
 * through OpenDocumentWriter. In the content-body and master-page stages it writes text through
 * WriteParagraph, or through WriteSplitRuns when the run holds marker characters. Both stages
 * split the text with the two regexes built once in the static constructor, and all output goes
 * through the context's ElementWriter.
 */
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;

internal class ParagraphConverter
{
	private const int FlagOne = 1;

	private const int FlagTwo = 2;

	private const int FlagThree = 3;

	private const int FlagFour = 4;

	/// <summary>
	/// These constants give the capture group numbers that WriteTextContent reads from
	/// TextPartsRegex: 1 for a tab, 2 for a break-like element, 3 for a run of spaces and 5 for
	/// literal text.
	/// </summary>
	private const int TabGroup = 1;

	private const int BreakGroup = 2;

	private const int SpaceGroup = 3;

	private const int TextGroup = 5;

	private readonly spr᜔ _context;

	private readonly OpenDocumentWriter _documentWriter;

	private readonly TextHelper _textHelper;

	private static readonly Regex MarkerRegex;

	private static readonly Regex TextPartsRegex;

	/// <summary>
	/// The writer and the helper share the context passed in, so all three act on the same output
	/// state.
	/// </summary>
	internal ParagraphConverter(spr᜔ A_0)
	{
		_context = A_0;
		_documentWriter = new OpenDocumentWriter(_context);
		_textHelper = new TextHelper(_context);
	}

	internal void WriteParagraph(ParagraphBase A_0)
	{
		if (_context.jft())
		{
			return;
		}
		// When TextHelper.ᜀ is true for the owning paragraph, the text is still written but both
		// surrounding bookmark writes are skipped.
		bool skipBookmarks = TextHelper.ᜀ(A_0.OwnerParagraph);
		if (!skipBookmarks && (!_context.jfz() || !_context.jfy()))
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
		// The text is cleaned before it is split into parts.
		string text = CleanText(((TextRange)A_0).Text);
		WriteTextContent(text);
		if (!skipBookmarks && (!_context.jfz() || !_context.jfy()))
		{
			WriteEmptyBookmark();
		}
		// This reset only runs when text was actually written; the early returns leave the context
		// flag as it was.
		_context.ᜆ(false);
	}

	internal void WriteBookmarkPair()
	{
		ElementWriter writer = _context.jfi();
		writer.ᜀ(BookmarkStart.b("", 9));
		// Both writes use the same key string, and the second one pairs it with the next page
		// reference, so every call consumes one reference.
		writer.ᜁ(BookmarkStart.b("", 9), _documentWriter.NextPageReference());
	}

	internal void WriteEmptyBookmark()
	{
		_context.jfi().ᜁ(BookmarkStart.b("", 7));
	}

	internal VisitorAction VisitParagraph(ParagraphBase A_0)
	{
		string text = ((TextRange)A_0).Text;
		// Runs whose whole text equals one of these two character variants produce no output in
		// any stage.
		if (text == CharacterVariants.hvs || text == CharacterVariants.hvr)
		{
			return VisitorAction.Continue;
		}
		Paragraph paragraph = A_0.ᝌ();
		if (paragraph == null)
		{
			return VisitorAction.Continue;
		}
		bool hasSpecialChars = text.IndexOf(CharacterVariants.ᝅ) != -1
			|| text.IndexOf(CharacterVariants.ᝄ) != -1
			|| text.IndexOf(CharacterVariants.ᝆ) != -1;
		if (IsPlainText(text, hasSpecialChars))
		{
			return VisitorAction.Continue;
		}
		// Stages not listed here fall through and write nothing, yet the visitor still continues.
		switch (_context.jfk())
		{
		case OpenDocumentWritingStage.ContentAutomaticStyles:
		case OpenDocumentWritingStage.StylesAutomaticStyles:
			if (_context.jft() && !hasSpecialChars)
			{
				break;
			}
			if (TextHelper.ᜀ(paragraph))
			{
				break;
			}
			if (_context.jfz() && _context.jfy())
			{
				break;
			}
			if (hasSpecialChars)
			{
				WriteRunMarkers(A_0);
			}
			else
			{
				_documentWriter.WriteParagraphBase(A_0);
			}
			break;
		case OpenDocumentWritingStage.ContentBody:
		case OpenDocumentWritingStage.StylesMasterPage:
			if (hasSpecialChars)
			{
				WriteSplitRuns(A_0);
			}
			else
			{
				WriteParagraph(A_0);
			}
			break;
		}
		return VisitorAction.Continue;
	}

	/// <summary>
	/// Each marker match may emit up to three flagged paragraph writes, in the order group 2
	/// (false, true), group 1 (true, false), group 3 (false, false). Group 4 text then adds a style
	/// entry for the run, unless jft is set.
	/// </summary>
	private void WriteRunMarkers(ParagraphBase A_0)
	{
		if (!(A_0 is TextRange))
		{
			return;
		}
		Paragraph paragraph = A_0.ᝌ();
		MatchCollection matches = MarkerRegex.Matches(((TextRange)A_0).Text);
		foreach (Match match in matches)
		{
			bool hasMarker = Utilities2.HasText(match.Groups[2].Value)
				|| Utilities2.HasText(match.Groups[1].Value)
				|| Utilities2.HasText(match.Groups[3].Value);
			if (hasMarker && !IsAtRunBoundary(A_0, match.Index))
			{
				if (Utilities2.HasText(match.Groups[2].Value))
				{
					_documentWriter.WriteParagraphWithFlags(paragraph, false, true);
				}
				if (Utilities2.HasText(match.Groups[1].Value))
				{
					_documentWriter.WriteParagraphWithFlags(paragraph, true, false);
				}
				if (Utilities2.HasText(match.Groups[3].Value))
				{
					_documentWriter.WriteParagraphWithFlags(paragraph, false, false);
				}
			}
			if (Utilities2.HasText(match.Groups[4].Value) && !_context.jft())
			{
				_documentWriter.WriteParagraphBase(A_0);
			}
		}
	}

	private void WriteSplitRuns(ParagraphBase A_0)
	{
		Paragraph paragraph = A_0.ᝌ();
		// The section and paragraph are cloned first, and the cloned paragraph is attached to the
		// cloned body, so the cloned runs added below have an owner chain.
		Section section = paragraph.ᝎ().Clone();
		Paragraph clonedParagraph = (Paragraph)paragraph.Clone();
		section.Body.Paragraphs.Add(clonedParagraph);
		if (!(A_0 is TextRange))
		{
			return;
		}
		MatchCollection matches = MarkerRegex.Matches(((TextRange)A_0).Text);
		foreach (Match match in matches)
		{
			string text = match.Groups[4].Value;
			bool hasMarker = Utilities2.HasText(match.Groups[2].Value)
				|| Utilities2.HasText(match.Groups[1].Value)
				|| Utilities2.HasText(match.Groups[3].Value);
			if (hasMarker && !IsAtRunBoundary(A_0, match.Index))
			{
				_textHelper.ᜎ(paragraph);
			}
			if (Utilities2.HasText(text))
			{
				// Each piece of text becomes a clone of the original run with only its Text
				// replaced, so it keeps the run's formatting when it passes through
				// WriteParagraph.
				ParagraphBase run = (ParagraphBase)A_0.Clone();
				clonedParagraph.ChildObjects.Add(run);
				if (run is TextRange)
				{
					((TextRange)run).Text = text;
				}
				WriteParagraph(run);
			}
		}
	}

	/// <summary>
	/// Returns true in three cases: the match is at index 0 and the run has no previous sibling,
	/// the next sibling is a FieldMark whatever the index, or the match is at the last character
	/// and nothing follows. For example, with text "ab", index 1 and no next sibling, the result is
	/// true.
	/// </summary>
	private bool IsAtRunBoundary(ParagraphBase A_0, int A_1)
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

	private void WriteTextContent(string A_0)
	{
		ElementWriter writer = _context.jfi();
		// For each match, literal text is written first, then spaces, then a tab, then the group 2
		// element.
		MatchCollection matches = TextPartsRegex.Matches(A_0);
		foreach (Match match in matches)
		{
			string text = match.Groups[5].Value;
			if (Utilities2.HasText(text))
			{
				writer.ᜅ(text);
			}
			string spaces = match.Groups[3].Value;
			if (Utilities2.HasText(spaces))
			{
				WriteSpaceElement(spaces.Length);
			}
			if (Utilities2.HasText(match.Groups[1].Value))
			{
				WriteTabElement();
			}
			if (Utilities2.HasText(match.Groups[2].Value))
			{
				writer.ᜋ(BookmarkStart.b("", 19));
			}
		}
	}

	private void WriteTabElement()
	{
		_context.jfi().ᜋ(BookmarkStart.b("", 4));
	}

	/// <summary>
	/// A count of zero or less writes nothing. A count of 1 writes the bare string. For a larger
	/// count, such as 3, the same string is used as a format pattern with the count filled in.
	/// </summary>
	private void WriteSpaceElement(int A_0)
	{
		if (A_0 <= 0)
		{
			return;
		}
		if (A_0 == 1)
		{
			_context.jfi().ᜋ(BookmarkStart.b("", 8));
			return;
		}
		_context.jfi().ᜋ(string.Format(BookmarkStart.b("", 8), A_0));
	}

	private void WriteBreakElement()
	{
		_context.jfi().ᜋ(BookmarkStart.b("", 11));
	}

	/// <summary>
	/// Maps the control character U+001E to a non-breaking hyphen (U+2011) and U+001F to a soft
	/// hyphen (U+00AD); null comes back as null.
	/// </summary>
	internal static string CleanText(string A_0)
	{
		if (A_0 != null)
		{
			A_0 = A_0.Replace('\u001E', '\u2011');
			A_0 = A_0.Replace('\u001F', '\u00AD');
		}
		return A_0;
	}

	/// <summary>
	/// Text counts as plain only if all four checks pass, and plain text is skipped entirely by
	/// VisitParagraph.
	/// </summary>
	private bool IsPlainText(string A_0, bool A_1)
	{
		if (Utilities2.HasText(_context.jfi().ᜉ(A_0)))
		{
			return false;
		}
		if (A_1)
		{
			return false;
		}
		if (A_0.IndexOf(CharacterVariants.ᜱ) != -1)
		{
			return false;
		}
		return A_0.IndexOf(CharacterVariants.hvm) == -1;
	}

	static ParagraphConverter()
	{
		string[] markerParts = new string[11];
		markerParts[0] = BookmarkStart.b("", 19);
		markerParts[1] = CharacterVariants.ᝅ;
		markerParts[2] = BookmarkStart.b("", 19);
		markerParts[3] = CharacterVariants.ᝄ;
		markerParts[4] = BookmarkStart.b("", 19);
		markerParts[5] = CharacterVariants.ᝆ;
		markerParts[6] = BookmarkStart.b("", 19);
		markerParts[7] = CharacterVariants.ᝅ;
		markerParts[8] = CharacterVariants.ᝄ;
		markerParts[9] = CharacterVariants.ᝆ;
		markerParts[10] = BookmarkStart.b("", 19);
		// Singleline lets '.' match newlines as well, so a match can span line breaks inside a
		// run.
		MarkerRegex = new Regex(string.Concat(markerParts), RegexOptions.Compiled | RegexOptions.Singleline);
		string[] textParts = new string[11];
		textParts[0] = BookmarkStart.b("", 19);
		textParts[1] = CharacterVariants.hvm;
		textParts[2] = BookmarkStart.b("", 19);
		textParts[3] = CharacterVariants.ᜱ;
		textParts[4] = BookmarkStart.b("", 19);
		textParts[5] = CharacterVariants.hvo;
		textParts[6] = BookmarkStart.b("", 19);
		textParts[7] = CharacterVariants.hvm;
		textParts[8] = CharacterVariants.hvo;
		textParts[9] = CharacterVariants.ᜱ;
		textParts[10] = BookmarkStart.b("", 19);
		TextPartsRegex = new Regex(string.Concat(textParts), RegexOptions.Compiled | RegexOptions.Singleline);
	}
}
