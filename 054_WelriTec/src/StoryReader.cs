/*
 * Converts a range of story text into a sequence of calls on context.ᜆ(). ReadText walks the
 * pieces that cover the range and reads their characters, and ProcessPiece splits them at
 * paragraph and section marks. Text up to a mark collects in pendingPieces until WriteParagraph
 * flushes it, either without runs or through WriteRuns, which cuts it into runs of one character
 * format for WriteRun. WriteRun stops where a special character, a note reference or a match
 * against one of the applier and emitter fields occurs, and dispatches to the writers for fields,
 * pictures, OLE objects, shapes, form fields, comments and notes. Headers, footers, separators,
 * notes, comments and text boxes are read by new StoryReader instances that share the context but
 * keep their own emitters and subDocumentType.
 */
using System;
using System.Collections;
using System.IO;

internal class StoryReader
{
	/// <summary>
	/// Used in TakeSegment to split a leading '(' into its own segment, and as a case label in
	/// WriteSpecialCharacter.
	/// </summary>
	internal const char FieldBeginMarker = '(';

	/// <summary>
	/// Serves both as the sentinel compared with the five-bit result value in ReadFormFieldData and
	/// as the largest drop-down item count that is read.
	/// </summary>
	internal const int MaxFieldTypeCode = 25;

	private readonly ConversionContext context;

	/// <summary>
	/// Chooses how story positions map to character positions, disables section breaks inside
	/// footnote and endnote stories, and limits comment and note handling to Main.
	/// </summary>
	private readonly WelriTec.Documents.Converters.BinaryDoc.SubDocumentType subDocumentType;

	private readonly RunSink runSink;

	/// <summary>
	/// Holds the text of the current paragraph, which can span several pieces; it is emptied only
	/// by WriteParagraph.
	/// </summary>
	private readonly TextPieceList pendingPieces = new TextPieceList();

	/// <summary>
	/// The applier and emitter fields are initialised at the story's start position by
	/// InitializeEmitters and advanced position by position in WriteRun and WriteParagraph.
	/// </summary>
	private readonly StyleRunApplier styleApplier = new StyleRunApplier();

	private readonly FontSizeEmitter fontSizeEmitter = new FontSizeEmitter();

	private readonly BoldEmitter boldEmitter = new BoldEmitter();

	private readonly ItalicEmitter italicEmitter = new ItalicEmitter();

	private readonly UnderlineEmitter underlineEmitter = new UnderlineEmitter();

	private readonly MarkEmitter markEmitter = new MarkEmitter();

	/// <summary>
	/// The two note-reference emitters mark positions where WriteRun looks for a note, rather than
	/// only a format change.
	/// </summary>
	private readonly ColorEmitter footnoteReferenceEmitter = new ColorEmitter();

	private readonly ColorEmitter endnoteReferenceEmitter = new ColorEmitter();

	private readonly RangeEmitter rangeEmitter = new RangeEmitter();

	/// <summary>
	/// Pushed at each '&lt;' and popped at each '&gt;'; a '&gt;' with an empty stack is ignored, so
	/// context.ᜆ().ᜏ() is called at most once per pushed element.
	/// </summary>
	private readonly System.Collections.Stack openElements = new System.Collections.Stack();

	/// <summary>
	/// Selects the section whose headers and footers WriteHeaderFooter looks up; ProcessPiece
	/// increments it at each section break it writes.
	/// </summary>
	private int sectionIndex;

	/// <summary>
	/// Counts '&lt;' marks in order; each one consumes an index even when no FieldSpec is found for
	/// it.
	/// </summary>
	private int elementIndex;

	internal static bool legacyMode;

	internal StoryReader(ConversionContext context)
		: this(context, WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Main)
	{
	}

	/// <summary>
	/// Each instance creates its own RunSink, so paragraph state does not carry over between nested
	/// stories.
	/// </summary>
	private StoryReader(ConversionContext context, WelriTec.Documents.Converters.BinaryDoc.SubDocumentType subDocumentType)
	{
		this.context = context;
		this.subDocumentType = subDocumentType;
		runSink = new RunSink(this.context.ᜆ());
	}

	/// <summary>
	/// The order here is fixed: the six separators, the properties of section 0, that section's
	/// headers and footers, the main text, and then the closing calls.
	/// </summary>
	internal void WriteDocument()
	{
		context.ᜆ().ᜀ();
		WriteSeparator(WelriTec.FootnoteSeparatorType.FootnoteSeparator);
		WriteSeparator(WelriTec.FootnoteSeparatorType.FootnoteContinuation);
		WriteSeparator(WelriTec.FootnoteSeparatorType.FootnoteContinuationNotice);
		WriteSeparator(WelriTec.FootnoteSeparatorType.EndnoteSeparator);
		WriteSeparator(WelriTec.FootnoteSeparatorType.EndnoteContinuation);
		WriteSeparator(WelriTec.FootnoteSeparatorType.EndnoteContinuationNotice);
		// When no properties exist for section 0, a default SectionProperties built from
		// context.ᜇ() is used so that a section can always be opened.
		SectionProperties section = context.ᜁ(0);
		if (section == null)
		{
			section = new SectionProperties(context.ᜇ());
		}
		context.ᜆ().ᜀ(section);
		WriteHeadersFooters();
		context.ᜆ().ᜂ();
		// The main story is read from story position 0 for context.hme().ᜯ characters.
		ReadText(0, context.hme().ᜯ);
		context.ᜆ().ᜃ();
		context.ᜆ().ᜁ();
		context.ᜆ().ᜀ(context.ᜉ());
	}

	private void WriteHeadersFooters()
	{
		WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.HeaderEven);
		WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.HeaderOdd);
		WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.FooterEven);
		WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.FooterOdd);
		WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.HeaderFirstPage);
		WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.FooterFirstPage);
	}

	private void WriteHeaderFooter(WelriTec.Documents.HeaderFooterType type)
	{
		// Missing or zero-length entries are skipped, so no begin and end calls are made for them.
		StoryEntry entry = context.hmh().ᜀ(sectionIndex, type);
		if (entry == null || entry.ᜂ() <= 0)
		{
			return;
		}
		StoryReader reader = new StoryReader(context, WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Header);
		context.ᜆ().ᜀ(type);
		reader.ReadText(entry.ᜀ(), entry.ᜂ());
		context.ᜆ().ᜄ();
	}

	private void WriteSeparator(WelriTec.FootnoteSeparatorType type)
	{
		StoryEntry entry = context.hmh().ᜀ(type);
		if (entry == null || entry.ᜂ() <= 0)
		{
			return;
		}
		// Separators are read as Header sub-documents, the same as headers and footers.
		StoryReader reader = new StoryReader(context, WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Header);
		context.ᜆ().ᜀ(type);
		reader.ReadText(entry.ᜀ(), entry.ᜂ());
		context.ᜆ().ᜅ();
	}

	/// <summary>
	/// Maps the story-relative start through context.hme().ᜀ(subDocumentType, start) to a character
	/// position, then initialises the emitters there before reading any text. If no piece covers
	/// that position (index -1), nothing is written, including any pending paragraph.
	/// </summary>
	private void ReadText(int start, int length)
	{
		int cp = context.hme().ᜀ(subDocumentType, start);
		InitializeEmitters(cp);
		int pieceIndex = context.hmf().ᜁ(cp);
		if (pieceIndex == -1)
		{
			return;
		}
		// Offset of the start inside the first piece. For example, if the piece begins at position
		// 100 and cp is 130, offset is 30, and in a two-byte piece the stream position moves on by
		// 60 bytes.
		int offset = cp - context.hmf().ᜀ(pieceIndex).ᜀ().ᜀ();
		int remaining = length;
		// Stops when the requested length is used up or the pieces run out; later pieces are
		// always read from their beginning, since offset is reset to 0.
		while (remaining > 0 && pieceIndex < context.hmf().ᜁ())
		{
			ParagraphState piece = context.hmf().ᜀ(pieceIndex);
			int position = piece.ftp;
			int count = piece.ᜀ().ᜂ();
			if (offset > 0)
			{
				position += offset * (piece.ftq ? 2 : 1);
				count -= offset;
			}
			context.ᜑ().BaseStream.Position = position;
			// Only part of the last piece is read: with 10 characters remaining and 40 in the
			// piece, 10 are read.
			if (count > remaining)
			{
				count = remaining;
			}
			// piece.ftq selects context.ᜑ() for two-byte pieces and context.hmc() otherwise,
			// matching the byte step used above.
			BinaryReader reader = piece.ftq ? context.ᜑ() : context.hmc();
			char[] chars = reader.ReadChars(count);
			ProcessPiece(new TextPiece(chars, new PieceLocation(piece, offset), position));
			remaining -= count;
			pieceIndex++;
			offset = 0;
		}
		// Text left after the last paragraph mark is written as a final paragraph, using new
		// default paragraph, cell and row formats.
		if (pendingPieces.Count > 0)
		{
			RunFormatting formatting = new RunFormatting(new WelriTec.Formatting.ParagraphFormat(), new CellFormatting(), new WelriTec.Formatting.RowFormat((WelriTec.Interface.IDocument)context.ᜇ()));
			WriteParagraph(pendingPieces.ᜀ(0), 0, formatting);
		}
	}

	/// <summary>
	/// Every emitter receives the context, its PropertyValue and the start cp, so all of them begin
	/// in step with the first character read.
	/// </summary>
	private void InitializeEmitters(int cp)
	{
		SectionProperties2 sectionProperties = context.ᜏ();
		styleApplier.ᜀ(context, (PropertyValue)sectionProperties.ᜀ(), cp);
		fontSizeEmitter.ᜀ(context, (PropertyValue)sectionProperties.ᜂ(), cp);
		PageProperties pageProperties = context.hml();
		boldEmitter.ᜀ(context, (PropertyValue)pageProperties.ᜃ(), cp);
		italicEmitter.ᜀ(context, (PropertyValue)pageProperties.ᜂ(), cp);
		NoteCollection notes = context.ᜎ();
		underlineEmitter.ᜀ(context, (PropertyValue)notes.ᜂ(), cp);
		markEmitter.ᜀ(context, (PropertyValue)notes.ᜅ(), cp);
		SectionHeaders footnotes = context.ᜐ();
		SectionHeaders endnotes = context.hmi();
		footnoteReferenceEmitter.ᜀ(context, (PropertyValue)footnotes.ᜁ(), cp);
		endnoteReferenceEmitter.ᜀ(context, (PropertyValue)endnotes.ᜁ(), cp);
		rangeEmitter.ᜀ(context, (PropertyValue)context.hmn().ᜁ(), cp);
	}

	/// <summary>
	/// start marks the first character not yet assigned to a paragraph. '\a' and '\r' end a
	/// paragraph only when IsParagraphEnd confirms it, and '\f' ends a section only outside
	/// footnotes and endnotes and only when section properties exist after it.
	/// </summary>
	private void ProcessPiece(TextPiece piece)
	{
		int start = 0;
		for (int i = 0; i < piece.ᜅ().Length; i++)
		{
			char c = piece.ᜅ()[i];
			if (c == '\a' || c == '\r')
			{
				if (IsParagraphEnd(piece, i))
				{
					RunFormatting formatting = EndParagraph(piece, start, i);
					start = i + 1;
					WriteParagraph(piece, i, formatting);
				}
			}
			else if (c == '\f'
				&& subDocumentType != WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Footnote
				&& subDocumentType != WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Endnote)
			{
				// The section properties are looked up at the position just after the '\f'.
				SectionProperties section = context.ᜁ(piece.ᜀ(i + 1));
				if (section != null)
				{
					RunFormatting formatting = EndParagraph(piece, start, i);
					start = i + 1;
					// When formatting.ᜁ.ᜃ is non-zero the paragraph is not written, so its text
					// stays in pendingPieces and joins the next paragraph.
					if (formatting.ᜁ.ᜃ == 0)
					{
						WriteParagraph(piece, i, formatting);
						// The section is closed and the next one opened, with its own headers and
						// footers, only when runSink.ᜃ() is 0.
						if ((int)runSink.ᜃ() == 0)
						{
							context.ᜆ().ᜃ();
							context.ᜆ().ᜁ();
							sectionIndex++;
							context.ᜆ().ᜀ(section);
							WriteHeadersFooters();
							context.ᜆ().ᜂ();
						}
					}
				}
			}
		}
		// The tail after the last mark in this piece is carried over into the next piece or into
		// the final flush in ReadText.
		if (start < piece.ᜅ().Length)
		{
			pendingPieces.Add(new TextPiece(piece, start, piece.ᜅ().Length));
		}
	}

	/// <summary>
	/// Checks the position after the mark; a non-negative result from context.hmj().ᜆ counts as a
	/// paragraph end.
	/// </summary>
	private bool IsParagraphEnd(TextPiece piece, int index)
	{
		int cp = piece.ᜁ(index + 1);
		return context.hmj().ᜆ(cp) >= 0;
	}

	/// <summary>
	/// The added slice includes the mark itself (end + 1), and the formatting is computed from the
	/// mark's position and all pending pieces.
	/// </summary>
	private RunFormatting EndParagraph(TextPiece piece, int start, int end)
	{
		pendingPieces.Add(new TextPiece(piece, start, end + 1));
		return context.ᜀ(piece.ᜁ(end), pendingPieces.ᜀ());
	}

	/// <summary>
	/// When formatting.ᜁ.ᜁ() is true no runs are written, but styleApplier and fontSizeEmitter are
	/// still advanced to the mark's position so that they stay in step. The final runSink call
	/// reads pendingPieces before it is cleared.
	/// </summary>
	private void WriteParagraph(TextPiece piece, int index, RunFormatting formatting)
	{
		runSink.ᜂ(formatting.ᜁ);
		if (formatting.ᜁ.ᜁ())
		{
			int cp = piece.ᜀ(index);
			styleApplier.ᜀ(cp);
			fontSizeEmitter.ᜀ(cp);
		}
		else
		{
			WriteRuns(formatting.ᜀ);
		}
		runSink.ᜀ(formatting.ᜁ, formatting.ᜂ, pendingPieces.ᜂ().ᜃ());
		pendingPieces.Clear();
	}

	/// <summary>
	/// remaining starts as the paragraph's total character count; format ends as the last run's
	/// format, or null when no run is found.
	/// </summary>
	private void WriteRuns(WelriTec.Formatting.ParagraphFormat paragraphFormat)
	{
		context.ᜆ().ᜆ();
		int remaining = pendingPieces.ᜁ();
		WelriTec.Formatting.CharacterFormat format = null;
		CharacterFormatDefaults defaults;
		for (int pieceIndex = 0; pieceIndex < pendingPieces.Count; pieceIndex++)
		{
			TextPiece piece = pendingPieces.ᜀ(pieceIndex);
			int index = 0;
			while (index < piece.ᜅ().Length)
			{
				int position = piece.ᜁ(index);
				// When the run end equals the start there is no progress, so the rest of this
				// piece is skipped instead of looping forever.
				int runEnd = context.ᜀ(position, piece.ᜆ().ᜁ().ᜁ(), out format, out defaults);
				if (runEnd == position)
				{
					break;
				}
				// Byte length is converted to characters. In a two-byte piece with position 200
				// and runEnd 210, 10 bytes give 5 characters; runEnd 201 is raised to 2 bytes,
				// giving 1, so every run takes at least one character.
				int byteCount = runEnd - position;
				int minimum = piece.ᜂ() ? 2 : 1;
				if (byteCount < minimum)
				{
					byteCount = minimum;
				}
				int count = byteCount >> (piece.ᜂ() ? 1 : 0);
				// A run that goes past this piece is clamped here and continued from the next
				// piece.
				int available = piece.ᜅ().Length - index;
				if (count > available)
				{
					count = available;
				}
				// The run that takes every remaining character contains the paragraph mark.
				bool isLast = remaining == count;
				// WriteRun may lower count through ref, and index and remaining advance by the
				// returned value.
				WriteRun(format, defaults, piece, index, ref count, isLast);
				index += count;
				remaining -= count;
			}
		}
		context.ᜆ().ᜀ(paragraphFormat, format);
	}

	/// <summary>
	/// Returns how many characters of text are consumed and may shorten text to the part that
	/// should be written.
	/// </summary>
	private int TakeSegment(ref string text, CharacterFormatDefaults defaults)
	{
		int length = text.Length;
		if (text.Length <= 1)
		{
			return length;
		}
		// When defaults.lcs is set and defaults.ᜅ is non-zero, text of 10 or more characters is
		// consumed whole and written as an empty string.
		if (text.Length >= 10 && defaults.ᜅ != 0 && defaults.lcs)
		{
			text = string.Empty;
			return length;
		}
		// Filler text longer than 10 characters is passed through whole.
		if (text.Length > 10 && IsFillerText(text))
		{
			return length;
		}
		// new char[1] holds a single '\0', so only NUL characters are trimmed from both ends.
		text = text.Trim(new char[1]);
		// Cuts before the first character from Placeholder.hvq; at index 0 the cut moves to 1 so
		// that the character is taken alone. The result is cut again at the first category change.
		int index = text.IndexOfAny(Placeholder.hvq);
		if (index > -1)
		{
			if (index == 0)
			{
				index = 1;
			}
			text = text.Substring(0, index);
			int categoryBreak = FindCategoryBreak(text);
			if (categoryBreak <= -1)
			{
				return index;
			}
			if (categoryBreak == 0)
			{
				categoryBreak = 1;
			}
			text = text.Substring(0, categoryBreak);
			return categoryBreak;
		}
		index = FindCategoryBreak(text);
		if (index > -1)
		{
			if (index == 0)
			{
				index = 1;
			}
			text = text.Substring(0, index);
			return index;
		}
		// Text longer than one character that starts with '(' yields "(" alone; anything else is
		// taken whole.
		if (text.Length <= 1 || text[0] != FieldBeginMarker)
		{
			return length;
		}
		text = text.Substring(0, 1);
		return 1;
	}

	/// <summary>
	/// True when the first character is NUL and every character from index 1 to the end is the
	/// same, as in "\0xxxx".
	/// </summary>
	private bool IsFillerText(string text)
	{
		if (text[0] != '\0')
		{
			return false;
		}
		for (int i = 1; i < text.Length - 1; i++)
		{
			if (text[i] != text[i + 1])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns one less than the count at which a code point's category first differs from the
	/// first one. For three code points where only the third differs, it returns 1; a difference at
	/// the second gives 0, which callers raise to 1. Supplementary code points are skipped and not
	/// counted.
	/// </summary>
	private int FindCategoryBreak(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return -1;
		}
		int count = 0;
		WelriTec.CharacterCategory firstCategory = WelriTec.CharacterCategory.Ascii;
		foreach (int codePoint in new CodePointEnumerable(text))
		{
			if (codePoint >= 65536 && codePoint <= 1114111)
			{
				continue;
			}
			if (count == 0)
			{
				firstCategory = CategoryLookup.ᜁ(codePoint);
			}
			else if (CategoryLookup.ᜁ(codePoint) != firstCategory)
			{
				return count - 1;
			}
			count++;
		}
		return -1;
	}

	/// <summary>
	/// Scans the run. At each break point it clones the format, flushes the text before it,
	/// advances every emitter to cp, and then handles a note or a special character. In a run that
	/// is not the last, a Placeholder.hvq character ends the run early and lowers count, so the
	/// next WriteRuns step starts there.
	/// </summary>
	private void WriteRun(WelriTec.Formatting.CharacterFormat format, CharacterFormatDefaults defaults, TextPiece piece, int start, ref int count, bool isLast)
	{
		if (!defaults.lcs && count == 1 && piece.ᜅ()[start] == '\u0015')
		{
			defaults.lcs = true;
		}
		int textStart = start;
		int index = start;
		int end = start + count;
		int requestedCount = count;
		bool noteReference = false;
		// Turns a piece index into a position by adding a fixed offset, one position per
		// character.
		int cpOffset = piece.ᜀ(index) - index;
		while (index < end)
		{
			int cp = index + cpOffset;
			if (footnoteReferenceEmitter.ᜀ() == cp || endnoteReferenceEmitter.ᜀ() == cp)
			{
				noteReference = true;
			}
			char c = piece.ᜅ()[index];
			if (c == '\b' || defaults.lcs
				|| styleApplier.ᜀ() == cp
				|| fontSizeEmitter.ᜀ() == cp
				|| boldEmitter.ᜀ() == cp
				|| italicEmitter.ᜀ() == cp
				|| underlineEmitter.ᜀ() == cp
				|| markEmitter.ᜀ() == cp
				|| rangeEmitter.ᜀ() == cp
				|| noteReference)
			{
				WelriTec.Formatting.CharacterFormat runFormat = (WelriTec.Formatting.CharacterFormat)format.Clone();
				if (!defaults.lcs && index > textStart)
				{
					WriteText(runFormat, defaults, piece, textStart, index - textStart);
					textStart = index;
				}
				styleApplier.ᜀ(cp);
				// The order of advancing bold, italic and font size depends on whether boldEmitter
				// and fontSizeEmitter currently report the same position.
				if (boldEmitter.ᜀ() != fontSizeEmitter.ᜀ())
				{
					boldEmitter.ᜀ(cp);
					italicEmitter.ᜀ(cp);
					fontSizeEmitter.ᜀ(cp);
				}
				else
				{
					fontSizeEmitter.ᜀ(cp);
					boldEmitter.ᜀ(cp);
					italicEmitter.ᜀ(cp);
				}
				underlineEmitter.ᜀ(cp);
				markEmitter.ᜀ(cp);
				rangeEmitter.ᜀ(cp);
				if (noteReference)
				{
					noteReference = false;
					// Only the emitter whose value matches cp is advanced: the endnote one when
					// the footnote value differs, otherwise the footnote one.
					if (footnoteReferenceEmitter.ᜀ() != cp)
					{
						endnoteReferenceEmitter.ᜀ(cp);
					}
					else
					{
						footnoteReferenceEmitter.ᜀ(cp);
					}
					WelriTec.FootnoteType noteType;
					NoteStoryEntry note = FindNote(cp, out noteType);
					// When the note is written, textStart moves to the end of the run so that the
					// reference characters are not written again as text.
					if (note != null && WriteNote(note, noteType, piece, index, end, defaults, runFormat))
					{
						textStart = end;
					}
				}
				else if ((defaults.lcs && (count == 1 || Array.IndexOf(Placeholder.hvs, c) > -1)) || c == '\b')
				{
					if (count > 1 && index > textStart && Array.IndexOf(Placeholder.hvs, c) > -1)
					{
						WriteText(runFormat, defaults, piece, textStart, index - textStart);
					}
					WriteSpecialCharacter(c, cp, runFormat, defaults);
					textStart = index + 1;
				}
			}
			else if (!isLast && c.ToString().IndexOfAny(Placeholder.hvq) > -1)
			{
				// A Placeholder.hvq character at the start of the pending text is taken as a run
				// of its own.
				if (index == textStart)
				{
					index++;
				}
				count = index - textStart;
				break;
			}
			index++;
		}
		// In the last run the final character is the paragraph mark, which is left out of the
		// written text.
		if (isLast)
		{
			index--;
		}
		if (index > textStart)
		{
			WriteText(format, defaults, piece, textStart, index - textStart);
			// When the run was cut short, count reports the characters consumed from start.
			if (count < requestedCount)
			{
				count = index - start;
			}
		}
	}

	private void WriteText(WelriTec.Formatting.CharacterFormat format, CharacterFormatDefaults defaults, TextPiece piece, int start, int length)
	{
		if (length == 0)
		{
			return;
		}
		string text = new string(piece.ᜅ(), start, length);
		if (length == 1 && text[0] == '\u0001')
		{
			return;
		}
		int consumed = 0;
		string source = text;
		do
		{
			consumed += TakeSegment(ref text, defaults);
			WriteSegment(text, format);
			text = source.Substring(consumed);
		}
		while (!string.IsNullOrEmpty(text));
	}

	/// <summary>
	/// Each Placeholder.hvr character is written in a separate call, as is each non-empty stretch
	/// between them.
	/// </summary>
	private void WriteSegment(string text, WelriTec.Formatting.CharacterFormat format)
	{
		int index = text.IndexOfAny(Placeholder.hvr);
		if (index <= -1)
		{
			context.ᜆ().ᜀ(text, format);
			return;
		}
		int start = 0;
		while (index > -1)
		{
			if (index != start)
			{
				context.ᜆ().ᜀ(text.Substring(start, index - start), format);
			}
			context.ᜆ().ᜀ(text[index].ToString(), format);
			start = index + 1;
			index = text.IndexOfAny(Placeholder.hvr, start);
		}
		if (text.Length > start)
		{
			context.ᜆ().ᜀ(text.Substring(start, text.Length - start), format);
		}
	}

	private void WriteSpecialCharacter(char c, int cp, WelriTec.Formatting.CharacterFormat format, CharacterFormatDefaults defaults)
	{
		// The mapped position is the key used for the comment, shape and field lookups below.
		int position = context.hme().ᜀ(cp);
		switch (c)
		{
		case '\u0001':
			// All three branches read their data at defaults.ᜅ.
			if (defaults.ᜂ)
			{
				WriteFormField(format, defaults.ᜅ);
			}
			else if (defaults.ᜄ)
			{
				WriteOleObject(format, defaults.ᜅ);
			}
			else
			{
				WritePicture(format, defaults.ᜅ);
			}
			return;
		case '\u0005':
			// Comments are handled only in Main; in other stories the character is written as it
			// stands.
			if (subDocumentType != WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Main)
			{
				context.ᜆ().ᜀ(c, format);
			}
			else
			{
				WriteComment(position, format);
			}
			return;
		case '\b':
			WriteShape(position, format);
			return;
		case '\u0013':
		{
			SymbolInfo fieldInfo = context.hmg().ᜀ(subDocumentType, position);
			if (fieldInfo == null)
			{
				fieldInfo = new SymbolInfo(19, 0);
			}
			context.ᜆ().ᜀ(format, fieldInfo.ᜇ());
			return;
		}
		case '\u0014':
		{
			EmbeddedObject fieldObject = null;
			// An embedded object is looked up only when both defaults.ᜃ and defaults.ᜄ are set.
			if (defaults.ᜃ && defaults.ᜄ)
			{
				fieldObject = context.ᜀ(defaults.ᜅ);
			}
			context.ᜆ().ᜀ(format, fieldObject);
			return;
		}
		case '\u0015':
		{
			bool first = false;
			bool second = false;
			SymbolInfo fieldInfo = context.hmg().ᜀ(subDocumentType, position);
			if (fieldInfo != null)
			{
				first = fieldInfo.ᜀ();
				second = fieldInfo.ᜁ();
			}
			// The flags are passed in the order ᜁ() then ᜀ(); both stay false when no entry is
			// found.
			context.ᜆ().ᜀ(format, second, first);
			return;
		}
		case FieldBeginMarker:
			// Key 400 is removed from the format before the character is written.
			if (format.HasKey(400))
			{
				format.Remove(400);
			}
			if (!defaults.lcs)
			{
				WriteSegment(defaults.ᜆ.ToString(), format);
			}
			else
			{
				context.ᜆ().ᜀ(defaults, format);
			}
			return;
		case '<':
		{
			FieldTable2 fields = context.hmm();
			// The FieldSpec is taken in order of occurrence, and a null spec writes nothing.
			FieldSpec spec = fields.ᜁ(elementIndex++);
			if (spec == null)
			{
				return;
			}
			AttributeName element = new AttributeName(context.ᜇ(), spec.ᜂ());
			element.ᜁ(spec.ᜀ());
			element.ᜂ(spec.ᜁ());
			element.ᜀ(spec.ᜃ());
			foreach (ResourceLocator locator in spec.ᜄ())
			{
				element.ᜃ().ᜁ(locator);
			}
			context.ᜆ().ᜀ(element);
			openElements.Push(element);
			return;
		}
		case '>':
			if (openElements.Count > 0)
			{
				openElements.Pop();
				context.ᜆ().ᜏ();
			}
			return;
		default:
			context.ᜆ().ᜀ(c, format);
			return;
		}
	}

	private void WriteFormField(WelriTec.Formatting.CharacterFormat format, int position)
	{
		// Only the three form field types are read; for any other type this call writes nothing.
		WelriTec.FieldType fieldType = context.ᜆ().ᜐ();
		if (fieldType == WelriTec.FieldType.FieldFormTextInput
			|| fieldType == WelriTec.FieldType.FieldFormCheckBox
			|| fieldType == WelriTec.FieldType.FieldFormDropDown)
		{
			context.ᜍ().BaseStream.Position = position;
			FormFieldAttributes attributes = ReadFormField(context.ᜍ());
			context.ᜆ().ᜀ(attributes, format);
		}
	}

	/// <summary>
	/// Reads a descriptor at the current position. If its ᜂ equals its ᜃ, empty attributes are
	/// returned; otherwise the data is parsed and the stream is moved to start + ᜂ, whatever the
	/// parse consumed.
	/// </summary>
	internal static FormFieldAttributes ReadFormField(BinaryReader reader)
	{
		FormFieldAttributes attributes = new FormFieldAttributes();
		long start = reader.BaseStream.Position;
		PictureDescriptor descriptor = new PictureDescriptor(reader);
		if (descriptor.ᜂ == descriptor.ᜃ)
		{
			return attributes;
		}
		ReadFormFieldData(reader, attributes);
		reader.BaseStream.Position = start + descriptor.ᜂ;
		return attributes;
	}

	private static void ReadFormFieldData(BinaryReader reader, FormFieldAttributes attributes)
	{
		// A leading uint32 of all ones selects the Unicode layout; otherwise those four bytes are
		// rewound and read as flags.
		bool unicode = reader.ReadUInt32() == uint.MaxValue;
		if (!unicode)
		{
			reader.BaseStream.Seek(-4L, SeekOrigin.Current);
		}
		// Bits 0–1 give the kind, bits 2–6 the result, bits 7, 8 and 14 set Multiline, ReadOnly
		// and Locked, and bits 9 and 10 clear mean Editable and Visible. Bits 11–13 give the text
		// type and bit 15 marks items. For flags 134: kind 2, result 1, Multiline true.
		int flags = reader.ReadUInt16();
		WelriTec.Documents.FormFieldType kind = (WelriTec.Documents.FormFieldType)(flags & 3);
		attributes.FieldKind2(kind);
		int result = (flags & 124) >> 2;
		// The index is set only when result is not the sentinel.
		if (kind == WelriTec.Documents.FormFieldType.DropDown && result != MaxFieldTypeCode)
		{
			attributes.Index(result);
		}
		attributes.Multiline((flags & 128) != 0);
		attributes.ReadOnly((flags & 256) != 0);
		attributes.Editable((flags & 512) == 0);
		attributes.Visible((flags & 1024) == 0);
		attributes.TextType((WelriTec.TextFormFieldType)((flags & 14336) >> 11));
		attributes.Locked((flags & 16384) != 0);
		bool hasItems = (flags & 32768) != 0;
		attributes.Position(reader.ReadUInt16());
		attributes.MaxLength(reader.ReadUInt16());
		// The non-Unicode layout has one extra uint16 before the name.
		if (!unicode)
		{
			reader.ReadUInt16();
		}
		attributes.Name(FormStringReader.ReadVariableString(reader, unicode, true));
		switch (kind)
		{
		case WelriTec.Documents.FormFieldType.TextInput:
		{
			string defaultValue = FormStringReader.ReadVariableString(reader, unicode, true);
			if (result != MaxFieldTypeCode)
			{
				attributes.DefaultValue(defaultValue);
			}
			break;
		}
		case WelriTec.Documents.FormFieldType.CheckBox:
			attributes.Checked(reader.ReadUInt16() != 0);
			// With the sentinel result Enabled copies Checked; otherwise any non-zero result
			// enables it.
			if (result == MaxFieldTypeCode)
			{
				attributes.Enabled(attributes.Checked());
			}
			else
			{
				attributes.Enabled(result != 0);
			}
			break;
		case WelriTec.Documents.FormFieldType.DropDown:
			attributes.Size(reader.ReadUInt16());
			break;
		// A kind value outside the three cases throws.
		default:
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 5));
		}
		attributes.Format(FormStringReader.ReadVariableString(reader, unicode, true));
		attributes.Title(FormStringReader.ReadVariableString(reader, unicode, true));
		attributes.Label(FormStringReader.ReadVariableString(reader, unicode, true));
		attributes.HelpText(FormStringReader.ReadVariableString(reader, unicode, true));
		attributes.StatusText(FormStringReader.ReadVariableString(reader, unicode, true));
		// Items are read only for drop-downs whose bit 15 is set.
		if (kind != WelriTec.Documents.FormFieldType.DropDown || !hasItems)
		{
			return;
		}
		// In the non-Unicode layout the count is followed by three int16 values and count * 2
		// bytes, all skipped.
		reader.ReadInt16();
		int itemCount;
		if (unicode)
		{
			itemCount = reader.ReadInt32();
		}
		else
		{
			itemCount = reader.ReadInt16();
			reader.ReadInt16();
			reader.ReadInt16();
			reader.ReadInt16();
			if (itemCount > 0)
			{
				reader.ReadBytes(itemCount * 2);
			}
		}
		// With more than 25 items none are read, and the item list stays as it was.
		if (itemCount > MaxFieldTypeCode)
		{
			return;
		}
		for (int i = 0; i < itemCount; i++)
		{
			attributes.DropDownItems().Add(FormStringReader.ReadVariableString(reader, unicode, false));
		}
	}

	/// <summary>
	/// Builds an inline OLE shape; a missing embedded object writes nothing.
	/// </summary>
	private void WriteOleObject(WelriTec.Formatting.CharacterFormat format, int position)
	{
		EmbeddedObject embedded = context.ᜀ(position);
		if (embedded == null)
		{
			return;
		}
		WelriTec.Fields.ShapeObject shape = new WelriTec.Fields.ShapeObject((WelriTec.Interface.IDocument)context.ᜇ());
		shape.SetShapeType(WelriTec.Documents.ShapeType.OleObject);
		((WelriTec.Formatting.FormatBase)shape.CharacterFormat).ᜄ(format);
		shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
		MemoryStream pictureStream = embedded.ᜇ();
		// The picture stream's 8-byte header holds the width and height at bytes 2 and 4, and the
		// rest is image data.
		if (pictureStream != null && pictureStream.Length >= 8L)
		{
			byte[] data = new byte[(int)(pictureStream.Length - 8L)];
			pictureStream.Position = 0L;
			BinaryReader pictureReader = new BinaryReader(pictureStream);
			pictureReader.ReadUInt16();
			int width = pictureReader.ReadUInt16();
			int height = pictureReader.ReadUInt16();
			pictureReader.ReadUInt16();
			pictureStream.Read(data, 0, data.Length);
			shape.ImageData.ᜂ(ImageCodec.ᜀ(data, SizeConverter.ᜀ((int)(width / 2540d * 1963d), (int)(height / 2540d * 1963d), 1963d, 1963d)));
			shape.SetShapeAttribute(4102, shape.ImageData.ImageBytes);
		}
		// Width and height are read at offsets 20 and 24, and the X and Y scales at 44 and 48, in
		// thousandths: a scale of 500 halves the converted size.
		MemoryStream objectStream = embedded.ᜆ();
		if (objectStream != null)
		{
			BinaryReader objectReader = new BinaryReader(objectStream);
			objectStream.Position = 12L;
			objectReader.ReadUInt16();
			objectReader.ReadUInt16();
			objectReader.ReadUInt16();
			objectReader.ReadUInt16();
			int widthTwips = objectReader.ReadInt32();
			int heightTwips = objectReader.ReadInt32();
			objectStream.Position = 44L;
			int scaleX = objectReader.ReadInt32();
			int scaleY = objectReader.ReadInt32();
			objectReader.ReadInt32();
			objectReader.ReadInt32();
			objectReader.ReadInt32();
			objectReader.ReadInt32();
			((WelriTec.Fields.Shape.ShapeBase)shape).ᜁ(UnitConverter.jyh(widthTwips) * scaleX / 1000d);
			((WelriTec.Fields.Shape.ShapeBase)shape).ᜀ(UnitConverter.jyh(heightTwips) * scaleY / 1000d);
		}
		context.ᜆ().ᜀ((WelriTec.Fields.Shape.ShapeBase)shape);
	}

	/// <summary>
	/// Reads the descriptor at position; any value of descriptor.ᜃ other than 68 writes nothing.
	/// </summary>
	private void WritePicture(WelriTec.Formatting.CharacterFormat format, int position)
	{
		context.ᜍ().BaseStream.Position = position;
		PictureDescriptor descriptor = new PictureDescriptor(context.ᜍ());
		if (descriptor.ᜃ != 68)
		{
			return;
		}
		WelriTec.Documents.Converters.BinaryDoc.Shapes.PicfType pictureType = descriptor.ᜄ;
		if (pictureType == WelriTec.Documents.Converters.BinaryDoc.Shapes.PicfType.Metafile1)
		{
			// The size is clamped to the bytes left in the stream and to zero: with ᜂ 1068, ᜃ 68
			// and 600 bytes left, 600 are read.
			int size = descriptor.ᜂ - descriptor.ᜃ;
			long available = context.ᜍ().BaseStream.Length - context.ᜍ().BaseStream.Position;
			if (size > available)
			{
				size = (int)available;
			}
			if (size < 0)
			{
				size = 0;
			}
			byte[] data = context.ᜍ().ReadBytes(size);
			WelriTec.Fields.ShapeObject picture = new WelriTec.Fields.ShapeObject((WelriTec.Interface.IDocument)context.ᜇ(), WelriTec.Documents.ShapeType.Image);
			picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
			if (data.Length > 0)
			{
				picture.ImageData.ᜂ(data);
				picture.SetShapeAttribute(4102, picture.ImageData.ImageBytes);
			}
			((WelriTec.Formatting.FormatBase)picture.CharacterFormat).ᜄ(format);
			descriptor.ᜀ((WelriTec.Fields.Shape.ShapeBase)picture);
			context.ᜆ().ᜀ((WelriTec.Fields.Shape.ShapeBase)picture);
			return;
		}
		switch (pictureType)
		{
		case WelriTec.Documents.Converters.BinaryDoc.Shapes.PicfType.InlineEscher:
		{
			int size = descriptor.ᜂ - descriptor.ᜃ;
			WriteDrawingPicture(descriptor, format, size);
			break;
		}
		case WelriTec.Documents.Converters.BinaryDoc.Shapes.PicfType.IncludePicture:
		{
			string fileName = FormStringReader.ReadVariableString(context.ᜍ(), false, false);
			// The file name and one more byte are subtracted from the size.
			int size = descriptor.ᜂ - descriptor.ᜃ - fileName.Length - 1;
			WriteDrawingPicture(descriptor, format, size);
			break;
		}
		}
	}

	/// <summary>
	/// Writes nothing when no picture is built, when it is an empty inline image, or when
	/// descriptor.ᜀ() is false.
	/// </summary>
	private void WriteDrawingPicture(PictureDescriptor descriptor, WelriTec.Formatting.CharacterFormat format, int size)
	{
		WelriTec.Fields.ShapeObject picture = context.ᜂ(size);
		if (picture == null)
		{
			return;
		}
		if (IsEmptyInlinePicture(picture, descriptor))
		{
			return;
		}
		if (!descriptor.ᜀ())
		{
			return;
		}
		picture.CharacterFormat.ᜆ(format);
		descriptor.ᜀ((WelriTec.Fields.Shape.ShapeBase)picture);
		UpdatePictureBullet(picture);
		context.ᜆ().ᜀ((WelriTec.Fields.Shape.ShapeBase)picture);
	}

	/// <summary>
	/// Sets the flag when context.ᜄ() is true and clears it otherwise.
	/// </summary>
	private void UpdatePictureBullet(WelriTec.Fields.Shape.ShapeBase shape)
	{
		if (context.ᜄ())
		{
			shape.IsPictureBullet = true;
		}
		else if (shape.IsPictureBullet)
		{
			shape.IsPictureBullet = false;
		}
	}

	/// <summary>
	/// True only for image shapes without image data whose subtype is InlineShape or the default.
	/// </summary>
	private static bool IsEmptyInlinePicture(WelriTec.Fields.ShapeObject picture, PictureDescriptor descriptor)
	{
		if (!picture.IsImage || picture.ImageData.HasImage)
		{
			return false;
		}
		return descriptor.ᜈ == WelriTec.Documents.Converters.BinaryDoc.Shapes.PicfSubType.InlineShape
			|| descriptor.ᜈ == default(WelriTec.Documents.Converters.BinaryDoc.Shapes.PicfSubType);
	}

	private void WriteShape(int position, WelriTec.Formatting.CharacterFormat format)
	{
		ShapeGroupSource source = ((LegacyContext)context).ᜀ(subDocumentType);
		ShapeBinder binder = source.ᜀ(position);
		if (binder == null)
		{
			return;
		}
		WelriTec.Fields.Shape.ShapeBase shape = context.ᜀ(binder.ᜁ, FormStringReader.ToEscherDrawingType(subDocumentType));
		if (shape == null)
		{
			return;
		}
		// The binder receives whether context.hme().ᜈ is above 193.
		bool newerFormat = (int)context.hme().ᜈ > 193;
		binder.ᜀ(shape, newerFormat);
		((WelriTec.Formatting.FormatBase)shape.CharacterFormat).ᜄ(format);
		if (!shape.IsGroup)
		{
			UpdatePictureBullet(shape);
		}
		// The shape is written before its text is read, so the text follows the shape in the calls
		// on context.ᜆ().
		context.ᜆ().ᜀ(shape);
		ReadShapeText(shape);
	}

	/// <summary>
	/// Recurses into groups. A non-OLE shape with text becomes a text box, an OLE shape inside a
	/// group is skipped, and the text is read by a nested reader.
	/// </summary>
	private void ReadShapeText(WelriTec.Fields.Shape.ShapeBase shape)
	{
		if (shape.IsGroup)
		{
			WelriTec.Fields.ShapeGroup group = (WelriTec.Fields.ShapeGroup)shape;
			for (int i = 0; i < group.ChildObjects.Count; i++)
			{
				ReadShapeText(group.ChildObjects[i] as WelriTec.Fields.Shape.ShapeBase);
			}
			return;
		}
		ShapeGroupSource source = ((LegacyContext)context).ᜀ(subDocumentType);
		ChildShapeList textRange = source.ᜂ(shape.Id);
		if (textRange == null || textRange.ᜂ() <= 0)
		{
			return;
		}
		WelriTec.Fields.ShapeObject shapeObject = (WelriTec.Fields.ShapeObject)shape;
		if (shapeObject.ShapeType != WelriTec.Documents.ShapeType.OleObject)
		{
			shapeObject.IsTextbox = true;
		}
		if (shapeObject.Owner is WelriTec.Fields.ShapeGroup && shapeObject.ShapeType == WelriTec.Documents.ShapeType.OleObject)
		{
			return;
		}
		context.ᜆ().ᜀ(shapeObject);
		StoryReader reader = new StoryReader(context, FormStringReader.ToTextboxSubDocument(subDocumentType));
		reader.ReadText(textRange.ᜀ(), textRange.ᜂ());
		context.ᜆ().ᜁ(shapeObject);
	}

	/// <summary>
	/// Notes are looked up only in Main, footnotes first and endnotes second; noteType is Endnote
	/// whenever the footnote lookup fails, even if the endnote lookup also returns null.
	/// </summary>
	private NoteStoryEntry FindNote(int cp, out WelriTec.FootnoteType noteType)
	{
		NoteStoryEntry note = null;
		noteType = WelriTec.FootnoteType.Footnote;
		if (subDocumentType != WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Main)
		{
			return note;
		}
		int position = context.hme().ᜀ(cp);
		note = context.ᜐ().ᜀ(position);
		if (note != null)
		{
			return note;
		}
		noteType = WelriTec.FootnoteType.Endnote;
		return context.hmi().ᜀ(position);
	}

	private bool WriteNote(NoteStoryEntry note, WelriTec.FootnoteType noteType, TextPiece piece, int start, int end, CharacterFormatDefaults defaults, WelriTec.Formatting.CharacterFormat format)
	{
		note.ᜀ = piece.ᜅ()[start] == '\u0002';
		if (note.ᜀ && !defaults.lcs)
		{
			return false;
		}
		string mark = null;
		if (!note.ᜀ)
		{
			mark = new string(piece.ᜅ(), start, end - start);
			// When the mark equals the fixed string from BookmarkStart.b, it is replaced by the
			// converted defaults.ᜆ character, and defaults.ᜇ, if present, sets the font.
			if (defaults.lcs && defaults.ᜆ != 0 && mark == WelriTec.BookmarkStart.b("", 8))
			{
				if (defaults.ᜇ != null)
				{
					format.FontName = defaults.ᜇ;
				}
				mark = new string(new char[] { CharCodeConverter.ᜃ(defaults.ᜆ) });
			}
		}
		context.ᜆ().ᜀ(noteType, note.ᜀ, mark, format);
		StoryReader reader = new StoryReader(context, SectionHeaders.ᜀ(noteType));
		reader.ReadText(note.ᜀ(), note.ᜂ());
		context.ᜆ().ᜇ();
		return true;
	}

	private void WriteComment(int position, WelriTec.Formatting.CharacterFormat format)
	{
		NoteCollection comments = context.ᜎ();
		// A negative index means no comment starts at this position, so nothing is written.
		int commentIndex = comments.ᜄ().ᜈ(position);
		if (commentIndex < 0)
		{
			return;
		}
		CommentEntry entry = comments.ᜄ().ᜀ(commentIndex);
		string author = comments.ᜄ(entry.ᜄ);
		context.ᜆ().ᜀ(entry.ᜅ, entry.ᜃ, author, entry.ᜆ, format);
		StoryReader reader = new StoryReader(context, WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Comment);
		// The comment's text lies between consecutive boundaries: with boundaries 0, 40 and 95,
		// comment 1 reads 55 characters from 40.
		int start = comments.ᜃ().ᜇ(commentIndex);
		int end = comments.ᜃ().ᜇ(commentIndex + 1);
		reader.ReadText(start, end - start);
		context.ᜆ().ᜈ();
	}
}
