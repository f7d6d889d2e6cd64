/*
 * Turns a binary word-processing file's character stream into calls on the context's output
 * writer, one story at a time: main body, separator stories, headers and footers, footnotes,
 * endnotes, annotations and text boxes. WriteRange maps a story-relative start to a global
 * position, seeks every position tracker, then reads each piece of the piece table through an ANSI
 * or Unicode reader and passes the characters to ProcessSegment. ProcessSegment buffers text in
 * pendingRuns and closes paragraphs and sections at marks. EndParagraph and WriteParagraph then
 * split the buffered text by character format, tracker positions and special characters. Nested
 * stories are written by a new writer instance with its own anchor kind and trackers, all sharing
 * one context and its stream positions.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using System;
using System.Collections;
using System.IO;

internal partial class BinaryDocumentWriter
{
    /// <summary>
    /// WriteSpecialChar handles this character as a symbol placeholder, and FindTextBreak cuts a
    /// leading one off as a single-character piece.
    /// </summary>
    internal const char OpenParenChar = '(';

    /// <summary>
    /// Upper limit for a drop-down list. A stored list with more items yields no items at all, not
    /// a truncated list.
    /// </summary>
    internal const int MaxDropDownItems = 0x19;

    /// <summary>
    /// Shared by every nested writer. It supplies the readers, tables and output, so nested calls
    /// move the same stream positions the outer writer uses.
    /// </summary>
    private readonly DocumentContext5 context;

    /// <summary>
    /// Text segments of the paragraph being built. They collect until a paragraph mark or the end
    /// of the range, and EndParagraph empties the list.
    /// </summary>
    private readonly PendingRunList pendingRuns;

    /// <summary>
    /// Chooses which story positions are mapped into, and which shape store and field lookups
    /// apply. It also keeps section breaks out of footnotes and endnotes and sends annotations only
    /// through the main story.
    /// </summary>
    private readonly AnchorKind anchorKind;

    /// <summary>
    /// Receives Prepare and Finish for each paragraph. A section break happens only while its
    /// nesting level is zero.
    /// </summary>
    private readonly StyleStateTracker styleTracker;

    /// <summary>
    /// Section used to look up headers and footers. It is raised only by this instance at each
    /// section break, so a nested writer starts again at zero.
    /// </summary>
    private int sectionIndex;

    /// <summary>
    /// Counts link-start characters. Each one takes the next link group from the model, even when
    /// that group is null, so the numbering follows the order of the characters.
    /// </summary>
    private int linkIndex;

    /// <summary>
    /// Link sources opened by a link-start character and closed by a link-end character. A link end
    /// with an empty stack writes nothing.
    /// </summary>
    private readonly Stack linkStack;

    internal static bool useLegacyMode;

    /// <summary>
    /// Writes the main story.
    /// </summary>
    internal BinaryDocumentWriter(DocumentContext5 context)
        : this(context, AnchorKind.Main)
    {
    }

    /// <summary>
    /// Used for nested stories. Each instance gets fresh trackers and an empty run list, so writing
    /// a nested story never moves the outer writer's tracker positions.
    /// </summary>
    private BinaryDocumentWriter(DocumentContext5 context, AnchorKind anchorKind)
    {
        this.pendingRuns = new PendingRunList();
        this.sectionTracker = new SectionVisitor();
        this.colorTracker = new ColorStateTracker();
        this.shadingTracker = new ShadingStateTracker();
        this.borderTracker = new BorderStateTracker();
        this.childTracker = new ChildVisitor();
        this.hiddenTracker = new HiddenStateTracker();
        this.footnoteTracker = new NoOpVisitor();
        this.endnoteTracker = new NoOpVisitor();
        this.spacingTracker = new SpacingStateTracker();
        this.linkStack = new Stack();
        this.context = context;
        this.anchorKind = anchorKind;
        // Created last because it reads this.context, which is assigned just above.
        this.styleTracker = new StyleStateTracker(this.context.GetOutput());
    }

    /// <summary>
    /// The order of steps is fixed. The output is started, the six separator stories are written,
    /// then the first section's properties and headers and footers. The whole main text follows,
    /// then the last section is closed and the document settings are written. Later sections are
    /// opened from inside ProcessSegment as form feeds are met.
    /// </summary>
    internal void WriteDocumentBody()
    {
        this.context.GetOutput().Write();
        this.WriteSeparatorStory(Direction.FootnoteSeparator);
        this.WriteSeparatorStory(Direction.FootnoteContinuationSeparator);
        this.WriteSeparatorStory(Direction.FootnoteContinuationNotice);
        this.WriteSeparatorStory(Direction.EndnoteSeparator);
        this.WriteSeparatorStory(Direction.EndnoteContinuationSeparator);
        this.WriteSeparatorStory(Direction.EndnoteContinuationNotice);
        SectionProperties sectionProperties = this.context.GetSectionProperties(0);
        // With no section properties at position 0, a default SectionProperties is created, so the
        // output always gets one before the body text.
        if (sectionProperties == null)
        {
            sectionProperties = new SectionProperties(this.context.GetDocument());
        }
        this.context.GetOutput().Write(sectionProperties);
        this.WriteHeadersFooters();
        this.context.GetOutput().Reset();
        // The main text runs from 0 to TextLength. Other stories pass story-relative starts, which
        // WriteRange maps through the anchor kind.
        this.WriteRange(0, this.context.GetFileInfo().TextLength);
        // Same closing pair as a section break in ProcessSegment, so the last section ends the
        // same way as earlier ones.
        this.context.GetOutput().EndSection();
        this.context.GetOutput().Remove();
        this.context.GetOutput().Write(this.context.GetDocumentSettings());
    }

    /// <summary>
    /// Writes the six header and footer stories of the current section in a fixed order. A missing
    /// or empty story is skipped.
    /// </summary>
    private void WriteHeadersFooters()
    {
        this.WriteHeaderFooter(HeaderFooterType.HeaderEven);
        this.WriteHeaderFooter(HeaderFooterType.HeaderOdd);
        this.WriteHeaderFooter(HeaderFooterType.FooterEven);
        this.WriteHeaderFooter(HeaderFooterType.FooterOdd);
        this.WriteHeaderFooter(HeaderFooterType.HeaderFirstPage);
        this.WriteHeaderFooter(HeaderFooterType.FooterFirstPage);
    }

    private void WriteHeaderFooter(HeaderFooterType type)
    {
        // Looked up by the current sectionIndex and type. A null or zero-length story writes
        // nothing, not even the type marker.
        SectorPosition story = this.context.GetStoryTable().FindStory(this.sectionIndex, type);
        if (story != null && story.GetLength() > 0)
        {
            // A nested writer with the header anchor maps the story's start into header text.
            // Begin then closes the header in the output.
            BinaryDocumentWriter writer = new BinaryDocumentWriter(this.context, AnchorKind.Header);
            this.context.GetOutput().Write(type);
            writer.WriteRange(story.GetStart(), story.GetLength());
            this.context.GetOutput().Begin();
        }
    }

    private void WriteSeparatorStory(Direction direction)
    {
        // Separator stories are found by direction alone, not by section, and are closed with
        // EndStory instead of Begin.
        SectorPosition story = this.context.GetStoryTable().FindStory(direction);
        if (story != null && story.GetLength() > 0)
        {
            BinaryDocumentWriter writer = new BinaryDocumentWriter(this.context, AnchorKind.Header);
            this.context.GetOutput().Write(direction);
            writer.WriteRange(story.GetStart(), story.GetLength());
            this.context.GetOutput().EndStory();
        }
    }

    private void WriteRange(int start, int length)
    {
        // The story-relative start becomes a global character position. The trackers are seeked to
        // it before any character is read, because WriteRun compares each character's position
        // with their next positions.
        int position = this.context.GetFileInfo().ToGlobalPosition(this.anchorKind, start);
        this.SyncTrackers(position);
        int pieceIndex = this.context.GetPieceTable().FindPiece(position);
        // No piece covers the position, so nothing is written. Buffered runs are not flushed in
        // this case either.
        if (pieceIndex == -1)
        {
            return;
        }
        // Offset is in characters from the start of the first piece. Only this first piece can
        // start partway through.
        int offset = position - this.context.GetPieceTable().GetPiece(pieceIndex).GetRange().GetStart();
        int remaining = length;
        while (remaining > 0 && pieceIndex < this.context.GetPieceTable().GetPieceCount())
        {
            PieceInfo piece = this.context.GetPieceTable().GetPiece(pieceIndex);
            int filePosition = piece.FilePosition;
            int count = piece.GetRange().GetLength();
            if (offset > 0)
            {
                // The offset is turned into bytes. Example: a Unicode piece stored at file
                // position 2000 whose range starts at character 100, read from character 103,
                // gives offset 3, file position 2006 and three fewer characters.
                int charSize = piece.IsUnicode ? 2 : 1;
                filePosition += offset * charSize;
                count -= offset;
            }
            this.context.GetUnicodeReader().BaseStream.Position = filePosition;
            // The last piece is cut so that reading stops exactly at the end of the range.
            if (count > remaining)
            {
                count = remaining;
            }
            BinaryReader reader = piece.IsUnicode ? this.context.GetUnicodeReader() : this.context.GetAnsiReader();
            char[] value = reader.ReadChars(count);
            // The piece and offset are kept so that later steps can map an index in the segment
            // back to a file position and a character position.
            TextSegment segment = new TextSegment(value, new RunContext(piece, offset), filePosition);
            this.ProcessSegment(segment);
            remaining -= count;
            pieceIndex++;
            offset = 0;
        }
        // Text after the last paragraph mark is flushed as a paragraph with new, empty formats.
        // The first buffered segment supplies the position.
        if (this.pendingRuns.Count > 0)
        {
            FormatSet formats = new FormatSet(new ParagraphFormat(), new ExtraFormat(), new RowFormat(this.context.GetDocument()));
            this.EndParagraph(this.pendingRuns.Get(0), 0, formats);
        }
    }

    /// <summary>
    /// Seeks each tracker over its own position table to the range start. This is done once per
    /// WriteRange, before the first piece is read.
    /// </summary>
    private void SyncTrackers(int position)
    {
        PageLayoutGroup pageLayout = this.context.GetPageLayout();
        this.sectionTracker.Seek(this.context, pageLayout.GetSectionEntries(), position);
        this.colorTracker.Seek(this.context, pageLayout.GetColorEntries(), position);
        HeaderFooterSet headerFooters = this.context.GetHeaderFooters();
        this.shadingTracker.Seek(this.context, headerFooters.GetShadingEntries(), position);
        this.borderTracker.Seek(this.context, headerFooters.GetBorderEntries(), position);
        BookmarkStore bookmarks = this.context.GetBookmarks();
        this.childTracker.Seek(this.context, bookmarks.GetStarts(), position);
        this.hiddenTracker.Seek(this.context, bookmarks.GetEnds(), position);
        FootnoteData footnotes = this.context.GetFootnotes();
        FootnoteData endnotes = this.context.GetEndnotes();
        this.footnoteTracker.Seek(this.context, footnotes.GetPositionTable(), position);
        this.endnoteTracker.Seek(this.context, endnotes.GetPositionTable(), position);
        this.spacingTracker.Seek(this.context, this.context.GetSpacingTable().GetEntries(), position);
    }

    /// <summary>
    /// A BEL or carriage return ends a paragraph only if the mark table lists it. A form feed
    /// starts a new section only outside footnotes and endnotes, and only where section properties
    /// begin right after it. Text up to and including each mark goes into pendingRuns, and whatever
    /// follows the last mark stays buffered.
    /// </summary>
    private void ProcessSegment(TextSegment segment)
    {
        int start = 0;
        for (int index = 0; index < segment.GetChars().Length; index++)
        {
            char c = segment.GetChars()[index];
            if (c == '\u0007' || c == '\r')
            {
                // A BEL or carriage return that the mark table does not list stays in the run as
                // ordinary text.
                if (this.HasParagraphMark(segment, index))
                {
                    FormatSet formats = this.CloseRun(segment, start, index);
                    // Start moves past the mark so the next run does not include it again.
                    start = index + 1;
                    this.EndParagraph(segment, index, formats);
                }
            }
            else if (c == '\u000c' && this.anchorKind != AnchorKind.Footnote && this.anchorKind != AnchorKind.Endnote)
            {
                // Section properties are looked up at the character after the form feed. Null
                // means no new section begins, so the form feed stays in the text.
                SectionProperties sectionProperties = this.context.GetSectionProperties(segment.GetCharPosition(index + 1));
                if (sectionProperties != null)
                {
                    FormatSet formats = this.CloseRun(segment, start, index);
                    start = index + 1;
                    // Inside a table the run is closed and buffered, but the paragraph is not
                    // ended and no section starts.
                    if (formats.Extra.TableDepth == 0)
                    {
                        this.EndParagraph(segment, index, formats);
                        // At a nonzero nesting level the paragraph is still ended, but the new
                        // section's properties are not written.
                        if ((int)this.styleTracker.GetNestingLevel() == 0)
                        {
                            // Same sequence as in WriteDocumentBody: close the section, write the
                            // new properties, then write headers and footers for the raised
                            // sectionIndex.
                            this.context.GetOutput().EndSection();
                            this.context.GetOutput().Remove();
                            this.sectionIndex++;
                            this.context.GetOutput().Write(sectionProperties);
                            this.WriteHeadersFooters();
                            this.context.GetOutput().Reset();
                        }
                    }
                }
            }
        }
        // The remaining characters are kept for the next piece or for the flush at the end of
        // WriteRange.
        if (start < segment.GetChars().Length)
        {
            this.pendingRuns.Add(new TextSegment(segment, start, segment.GetChars().Length));
        }
    }

    private bool HasParagraphMark(TextSegment segment, int index)
    {
        // The mark table is searched for the file position one character past the candidate mark.
        int filePosition = segment.GetFilePosition(index + 1);
        return this.context.GetParagraphMarks().IndexOf(filePosition) >= 0;
    }

    /// <summary>
    /// Buffers the characters from start through end, including the mark. It then reads paragraph
    /// formatting at the mark's file position, with every buffered segment available to the reader.
    /// </summary>
    private FormatSet CloseRun(TextSegment segment, int start, int end)
    {
        this.pendingRuns.Add(new TextSegment(segment, start, end + 1));
        return this.context.ReadParagraphFormat(segment.GetFilePosition(end), this.pendingRuns.GetSegments());
    }

    /// <summary>
    /// Needs a non-empty pendingRuns for GetLast. Both callers add a segment first or check Count.
    /// A row-end paragraph writes no text and only advances the section and color trackers to the
    /// mark's position. Every paragraph is then finished through styleTracker, and the buffer is
    /// cleared.
    /// </summary>
    private void EndParagraph(TextSegment segment, int index, FormatSet formats)
    {
        this.styleTracker.Prepare(formats.Extra);
        if (!formats.Extra.IsRowEnd())
        {
            this.WriteParagraph(formats.ParagraphSettings);
        }
        else
        {
            int position = segment.GetCharPosition(index);
            this.sectionTracker.Advance(position);
            this.colorTracker.Advance(position);
        }
        this.styleTracker.Finish(formats.Extra, formats.RowSettings, this.pendingRuns.GetLast().GetFilePosition());
        this.pendingRuns.Clear();
    }

    /// <summary>
    /// Walks each buffered segment in pieces of equal character format. ReadCharacterFormat returns
    /// the file position where the current format ends. Example: in a Unicode segment at position
    /// 500 with an end of 510, the 10 bytes become 5 characters, cut to the characters left.
    /// WriteRun may shorten the count, and the index moves by the count it returns.
    /// </summary>
    private void WriteParagraph(ParagraphFormat paragraphFormat)
    {
        this.context.GetOutput().Close();
        int remaining = this.pendingRuns.GetTotalLength();
        CharacterFormat characterFormat = null;
        for (int segmentIndex = 0; segmentIndex < this.pendingRuns.Count; segmentIndex++)
        {
            TextSegment segment = this.pendingRuns.Get(segmentIndex);
            int index = 0;
            while (index < segment.GetChars().Length)
            {
                int filePosition = segment.GetFilePosition(index);
                ShadingState shading;
                int endPosition = this.context.ReadCharacterFormat(filePosition, segment.GetContext().GetPiece().GetModifier(), out characterFormat, out shading);
                // No progress in the format table. The rest of this segment is not written, and
                // the loop goes on with the next segment.
                if (endPosition == filePosition)
                {
                    break;
                }
                int byteCount = endPosition - filePosition;
                int charSize = segment.IsUnicode() ? 2 : 1;
                // At least one character is taken each time, so the loop always moves forward.
                if (byteCount < charSize)
                {
                    byteCount = charSize;
                }
                int count = byteCount >> (segment.IsUnicode() ? 1 : 0);
                int available = segment.GetChars().Length - index;
                if (count > available)
                {
                    count = available;
                }
                // Remaining counts characters left across all segments. Equality marks the run
                // that ends the paragraph.
                bool isLast = remaining == count;
                this.WriteRun(characterFormat, shading, segment, index, ref count, isLast);
                index += count;
                remaining -= count;
            }
        }
        // The paragraph's closing write uses the format of the last run read. It stays null if no
        // run was read.
        this.context.GetOutput().Write(paragraphFormat, characterFormat);
    }

    /// <summary>
    /// Returns how many source characters were used and shortens text to the part to write. A text
    /// of length 1 or less is used whole. At length 10 or more, with a nonzero color index and
    /// special shading, everything is used and nothing is written. Over length 10, a padding run is
    /// written whole. Otherwise the text is cut at the first terminator character, then at a change
    /// of character class.
    /// </summary>
    private int FindTextBreak(ref string text, ShadingState shading)
    {
        int length = text.Length;
        if (length <= 1)
        {
            return length;
        }
        if (length >= 10 && shading.colorIndex != 0 && shading.isSpecial)
        {
            text = string.Empty;
            return length;
        }
        if (length > 10 && this.IsPaddingRun(text))
        {
            return length;
        }
        // The char array holds one '\0', so Trim removes leading and trailing NUL characters.
        text = text.Trim(new char[1]);
        int breakIndex = text.IndexOfAny(DelimiterSets.TerminatorChars);
        if (breakIndex > -1)
        {
            // A terminator at index 0 is kept as a one-character piece, so every call uses at
            // least one character.
            if (breakIndex == 0)
            {
                breakIndex = 1;
            }
            text = text.Substring(0, breakIndex);
            // The text before the terminator is cut again where the character class first changes.
            int changeIndex = this.FindClassChange(text);
            if (changeIndex <= -1)
            {
                return breakIndex;
            }
            if (changeIndex == 0)
            {
                changeIndex = 1;
            }
            text = text.Substring(0, changeIndex);
            return changeIndex;
        }
        breakIndex = this.FindClassChange(text);
        if (breakIndex > -1)
        {
            if (breakIndex == 0)
            {
                breakIndex = 1;
            }
            text = text.Substring(0, breakIndex);
            return breakIndex;
        }
        // With no terminator and no class change, only a leading '(' is split off alone. Any other
        // text is used whole.
        if (text.Length <= 1 || text[0] != '(')
        {
            return length;
        }
        breakIndex = 1;
        text = text.Substring(0, breakIndex);
        return breakIndex;
    }

    /// <summary>
    /// True when the text starts with NUL and every character from index 1 onward is the same.
    /// Example: NUL followed by "aaaa".
    /// </summary>
    private bool IsPaddingRun(string text)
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
    /// Classifies the first code point in the Basic Multilingual Plane. It returns count minus one
    /// at the first code point of another class, or -1 when there is none or the text is empty.
    /// Example: for "ab1", where only '1' differs, the change is seen at count 2 and 1 is returned.
    /// A change at the second code point returns 0, which callers raise to 1.
    /// </summary>
    private int FindClassChange(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return -1;
        }
        int count = 0;
        Alignment3 firstClass = default(Alignment3);
        foreach (int codePoint in new CodePointEnumerable(text))
        {
            // Supplementary-plane code points, U+10000 to U+10FFFF, are neither classified nor
            // counted.
            if (codePoint >= 65536 && codePoint <= 1114111)
            {
                continue;
            }
            if (count == 0)
            {
                firstClass = DocumentIoHelpers.ClassifyCodePoint(codePoint);
            }
            else if (DocumentIoHelpers.ClassifyCodePoint(codePoint) != firstClass)
            {
                return count - 1;
            }
            count++;
        }
        return -1;
    }

    /// <summary>
    /// Scans count characters from start. A character is a boundary when it is a backspace, when
    /// the shading is special, or when any tracker's next position or a note reference falls on its
    /// character position. Text between boundaries is written in one piece. Unless the run is the
    /// last, a terminator character ends the scan early, and count is cut to the characters used so
    /// WriteParagraph resumes after them.
    /// </summary>
    private void WriteRun(CharacterFormat format, ShadingState shading, TextSegment segment, int start, ref int count, bool isLast)
    {
        CharacterFormat runFormat = null;
        // A lone U+0015 character is treated as special for the rest of this call.
        if (!shading.isSpecial && count == 1 && segment.GetChars()[start] == '\u0015')
        {
            shading.isSpecial = true;
        }
        int runStart = start;
        int index = start;
        int end = start + count;
        int originalCount = count;
        bool atNote = false;
        // Adding this offset to an index in the segment gives its character position. The
        // segment's characters are taken as contiguous.
        int positionOffset = segment.GetCharPosition(index) - index;
        while (index < end)
        {
            int position = index + positionOffset;
            if (this.footnoteTracker.GetNextPosition() == position || this.endnoteTracker.GetNextPosition() == position)
            {
                atNote = true;
            }
            char c = segment.GetChars()[index];
            bool boundary = c == '\b'
                || shading.isSpecial
                || this.sectionTracker.GetNextPosition() == position
                || this.colorTracker.GetNextPosition() == position
                || this.shadingTracker.GetNextPosition() == position
                || this.borderTracker.GetNextPosition() == position
                || this.childTracker.GetNextPosition() == position
                || this.hiddenTracker.GetNextPosition() == position
                || this.spacingTracker.GetNextPosition() == position
                || atNote;
            if (!boundary)
            {
                if (!isLast && c.ToString().IndexOfAny(DelimiterSets.TerminatorChars) > -1)
                {
                    // A terminator at the start of the run is used alone. Example: a run starting
                    // at 4 with a terminator at 4 returns a count of 1.
                    if (index == runStart)
                    {
                        index++;
                    }
                    count = index - runStart;
                    break;
                }
                index++;
                continue;
            }
            // Cloned so that changes made while writing a special character, such as removing key
            // 400, stay off the format used for the rest of the paragraph.
            runFormat = (CharacterFormat)format.Clone();
            if (!shading.isSpecial && index > runStart)
            {
                this.WriteText(runFormat, shading, segment, runStart, index - runStart);
                runStart = index;
            }
            this.sectionTracker.Advance(position);
            // The order of advances depends on whether the shading and color trackers stop at the
            // same position. When they do, color is advanced before shading and border.
            if (this.shadingTracker.GetNextPosition() != this.colorTracker.GetNextPosition())
            {
                this.shadingTracker.Advance(position);
                this.borderTracker.Advance(position);
                this.colorTracker.Advance(position);
            }
            else
            {
                this.colorTracker.Advance(position);
                this.shadingTracker.Advance(position);
                this.borderTracker.Advance(position);
            }
            this.childTracker.Advance(position);
            this.hiddenTracker.Advance(position);
            this.spacingTracker.Advance(position);
            if (atNote)
            {
                atNote = false;
                // When the footnote tracker is not at this position, the match came from the
                // endnote tracker. Only the tracker that matched is advanced.
                if (this.footnoteTracker.GetNextPosition() != position)
                {
                    this.endnoteTracker.Advance(position);
                }
                else
                {
                    this.footnoteTracker.Advance(position);
                }
                FootnoteType noteType;
                FootnoteRecord note = this.FindNote(position, out noteType);
                if (note != null && this.WriteNote(note, noteType, segment, index, end, shading, runFormat))
                {
                    // After a written note, the rest of the run is treated as used so it is not
                    // written again as text. A note that is not written leaves runStart where it
                    // was.
                    runStart = end;
                }
            }
            else if ((shading.isSpecial && (count == 1 || Array.IndexOf(DelimiterSets.BreakChars, c) > -1)) || c == '\b')
            {
                // In a longer run, text before a break character is written first so the output
                // keeps its order.
                if (count > 1 && index > runStart && Array.IndexOf(DelimiterSets.BreakChars, c) > -1)
                {
                    this.WriteText(runFormat, shading, segment, runStart, index - runStart);
                }
                this.WriteSpecialChar(c, position, runFormat, shading);
                runStart = index + 1;
            }
            index++;
        }
        if (isLast)
        {
            // The paragraph's last character is left out of the text. For paragraphs closed by
            // CloseRun that character is the mark, which WriteParagraph's closing write stands
            // for.
            index--;
        }
        if (index > runStart)
        {
            this.WriteText(format, shading, segment, runStart, index - runStart);
            if (count < originalCount)
            {
                // After an early stop, count becomes the number of characters used from start.
                count = index - start;
            }
        }
    }

    /// <summary>
    /// Writes nothing for an empty range or for a lone U+0001. Otherwise it calls FindTextBreak
    /// again and again on the unused rest of the source and sends each piece to WriteSplitText
    /// until nothing remains.
    /// </summary>
    private void WriteText(CharacterFormat format, ShadingState shading, TextSegment segment, int start, int length)
    {
        if (length == 0)
        {
            return;
        }
        string text = new string(segment.GetChars(), start, length);
        if (length == 1 && text[0] == '\u0001')
        {
            return;
        }
        int consumed = 0;
        string source = text;
        do
        {
            consumed += this.FindTextBreak(ref text, shading);
            this.WriteSplitText(text, format);
            text = source.Substring(consumed);
        }
        while (!string.IsNullOrEmpty(text));
    }

    /// <summary>
    /// Sends each SplitChars character as its own write and the text between them as separate
    /// writes. Example: "ab;c", with ';' in SplitChars, becomes "ab", ";" and "c".
    /// </summary>
    private void WriteSplitText(string text, CharacterFormat format)
    {
        int splitIndex = text.IndexOfAny(DelimiterSets.SplitChars);
        if (splitIndex <= -1)
        {
            this.context.GetOutput().Write(text, format);
            return;
        }
        int start = 0;
        while (splitIndex > -1)
        {
            if (splitIndex != start)
            {
                string value = text.Substring(start, splitIndex - start);
                this.context.GetOutput().Write(value, format);
            }
            this.context.GetOutput().Write(text[splitIndex].ToString(), format);
            start = splitIndex + 1;
            splitIndex = text.IndexOfAny(DelimiterSets.SplitChars, start);
        }
        if (text.Length > start)
        {
            this.context.GetOutput().Write(text.Substring(start, text.Length - start), format);
        }
    }

    /// <summary>
    /// Characters up to backspace cover objects, annotations and drawn objects. U+0013 to U+0015
    /// cover fields. '(' is a symbol, '&lt;' and '&gt;' open and close links, and any other
    /// character is written literally. For object characters, the shading's color index gives the
    /// data location.
    /// </summary>
    private void WriteSpecialChar(char c, int position, CharacterFormat format, ShadingState shading)
    {
        int globalPosition = this.context.GetFileInfo().ToGlobalPosition(position);
        if (c <= '\b')
        {
            if (c == '\u0001')
            {
                if (shading.hasFill)
                {
                    // U+0001 chooses a form field, an embedded object or a picture from the
                    // shading flags, checked in that order.
                    this.WriteFormField(format, shading.colorIndex);
                }
                else if (shading.isEmbedded)
                {
                    this.WriteEmbeddedObject(format, shading.colorIndex);
                }
                else
                {
                    this.WritePicture(format, shading.colorIndex);
                }
                return;
            }
            if (c == '\u0005')
            {
                // Annotations are resolved only in the main story. Elsewhere the character is
                // written as is.
                if (this.anchorKind != AnchorKind.Main)
                {
                    this.context.GetOutput().Write(c, format);
                }
                else
                {
                    this.WriteAnnotation(globalPosition, format);
                }
                return;
            }
            if (c == '\b')
            {
                this.WriteDrawnObject(globalPosition, format);
                return;
            }
            this.context.GetOutput().Write(c, format);
            return;
        }
        switch (c)
        {
            case '\u0013':
            {
                // The field at this global position supplies the kind. When none is found, a
                // default CodeRange(19, 0) is used, so the write always happens.
                CodeRange field = this.context.GetFields().FindField(this.anchorKind, globalPosition);
                if (field == null)
                {
                    field = new CodeRange(19, 0);
                }
                this.context.GetOutput().Write(format, field.GetFieldKind());
                return;
            }
            case '\u0014':
            {
                EmbeddedObjectInfo embeddedObject = null;
                // An embedded object is passed only when the shading has both the pattern and
                // embedded flags. Otherwise null is passed.
                if (shading.hasPattern && shading.isEmbedded)
                {
                    embeddedObject = this.context.GetEmbeddedObject(shading.colorIndex);
                }
                this.context.GetOutput().Write(format, embeddedObject);
                return;
            }
            case '\u0015':
            {
                bool isLocked = false;
                bool hasResult = false;
                // When no field is found, the locked and has-result flags both stay false.
                CodeRange field = this.context.GetFields().FindField(this.anchorKind, globalPosition);
                if (field != null)
                {
                    isLocked = field.IsLocked();
                    hasResult = field.HasResult();
                }
                this.context.GetOutput().Write(format, hasResult, isLocked);
                return;
            }
            case '(':
                // Key 400 is removed from the cloned format before the symbol is written.
                if (format.HasKey(400))
                {
                    format.Remove(400);
                }
                if (!shading.isSpecial)
                {
                    this.WriteSplitText(shading.symbol.ToString(), format);
                }
                else
                {
                    this.context.GetOutput().Write(shading, format);
                }
                return;
            case '<':
            {
                BinaryModel model = this.context.GetModel();
                // The index is raised before the null check, so a missing group still uses up its
                // number.
                ValueMapper linkGroup = model.GetLinkGroup(this.linkIndex++);
                if (linkGroup == null)
                {
                    return;
                }
                BookmarkSource source = new BookmarkSource(this.context.GetDocument(), linkGroup.Kind());
                source.SetName(linkGroup.Name());
                source.SetTag(linkGroup.Tag());
                source.SetDescription(linkGroup.Description());
                foreach (LinkInfo link in linkGroup.Options())
                {
                    source.GetLinks().Add(link);
                }
                this.context.GetOutput().Write(source);
                // Pushed so that a later link-end character has something to pop and close.
                this.linkStack.Push(source);
                return;
            }
            case '>':
                if (this.linkStack.Count > 0)
                {
                    this.linkStack.Pop();
                    this.context.GetOutput().EndLink();
                }
                return;
            default:
                this.context.GetOutput().Write(c, format);
                return;
        }
    }

    /// <summary>
    /// Reads and writes form-field data only while the output's current field is a text input,
    /// check box or drop-down. The position is an offset in the data stream.
    /// </summary>
    private void WriteFormField(CharacterFormat format, int position)
    {
        FieldType fieldType = this.context.GetOutput().GetFieldType();
        if (fieldType == FieldType.FieldFormTextInput || fieldType == FieldType.FieldFormCheckBox || fieldType == FieldType.FieldFormDropDown)
        {
            this.context.GetDataReader().BaseStream.Position = position;
            FormFieldData data = ReadFormField(this.context.GetDataReader());
            this.context.GetOutput().Write(data, format);
        }
    }

    /// <summary>
    /// Returns default data, with the stream just past the header, when the record has no body.
    /// Otherwise it parses the body and then seeks to the record start plus TotalSize, whatever the
    /// body reader used.
    /// </summary>
    internal static FormFieldData ReadFormField(BinaryReader reader)
    {
        FormFieldData data = new FormFieldData();
        long position = reader.BaseStream.Position;
        BinaryRecord3 header = new BinaryRecord3(reader);
        if (header.TotalSize == header.HeaderSize)
        {
            return data;
        }
        ReadFormFieldBody(reader, data);
        reader.BaseStream.Position = position + header.TotalSize;
        return data;
    }

    /// <summary>
    /// A leading 0xFFFFFFFF marks Unicode strings. Otherwise those four bytes are put back. The
    /// flag word holds the type in bits 0 to 1 and a result in bits 2 to 6. Bits 7, 8, 9, 10 and 14
    /// are flags, bits 11 to 13 hold the text type, and bit 15 holds the list-box flag.
    /// </summary>
    private static void ReadFormFieldBody(BinaryReader reader, FormFieldData data)
    {
        uint marker = reader.ReadUInt32();
        bool isUnicode = marker == uint.MaxValue;
        if (!isUnicode)
        {
            reader.BaseStream.Seek(-4L, SeekOrigin.Current);
        }
        int bits = reader.ReadUInt16();
        WelriTec.Documents.FormFieldType type = (WelriTec.Documents.FormFieldType)(bits & 3);
        data.SetFieldType(type);
        // The result is a 5-bit value from 0 to 31. Only the value 25 makes each type fall back:
        // no result index, no default text, or checked taken from the default.
        int result = (bits & 124) >> 2;
        if (type == WelriTec.Documents.FormFieldType.DropDown && result != 25)
        {
            data.SetResultIndex(result);
        }
        data.SetOwnHelp((bits & 128) != 0);
        data.SetOwnStatus((bits & 256) != 0);
        // Enabled and auto-size are true when their bits are clear.
        data.SetEnabled((bits & 512) == 0);
        data.SetAutoSize((bits & 1024) == 0);
        data.SetTextType((TextFormFieldType)((bits & 14336) >> 11));
        data.SetCalculateOnExit((bits & 16384) != 0);
        bool hasListBox = (bits & 32768) != 0;
        data.SetMaxLength((int)reader.ReadUInt16());
        data.SetCheckBoxSize((int)reader.ReadUInt16());
        // The non-Unicode layout has one more 16-bit field, which is skipped here.
        if (!isUnicode)
        {
            reader.ReadUInt16();
        }
        data.SetName(StringCodec.ReadString(reader, isUnicode, true));
        switch (type)
        {
            case WelriTec.Documents.FormFieldType.TextInput:
            {
                string text = StringCodec.ReadString(reader, isUnicode, true);
                if (result != 25)
                {
                    data.SetDefaultText(text);
                }
                break;
            }
            case WelriTec.Documents.FormFieldType.CheckBox:
                data.SetDefaultChecked(reader.ReadUInt16() != 0);
                if (result == 25)
                {
                    data.SetChecked(data.GetDefaultChecked());
                }
                else
                {
                    data.SetChecked(result != 0);
                }
                break;
            case WelriTec.Documents.FormFieldType.DropDown:
                data.SetDropDownValue((int)reader.ReadUInt16());
                break;
            default:
                // Any other type value throws, leaving the stream inside the record.
                throw new InvalidOperationException(spr1027.dpo.WarpText);
        }
        data.SetTextFormat(StringCodec.ReadString(reader, isUnicode, true));
        data.SetHelpText(StringCodec.ReadString(reader, isUnicode, true));
        data.SetStatusText(StringCodec.ReadString(reader, isUnicode, true));
        data.SetEntryMacro(StringCodec.ReadString(reader, isUnicode, true));
        data.SetExitMacro(StringCodec.ReadString(reader, isUnicode, true));
        if (type != WelriTec.Documents.FormFieldType.DropDown || !hasListBox)
        {
            return;
        }
        // Non-Unicode lists have a 16-bit count, three skipped words and count times two skipped
        // bytes before the strings. Unicode lists have a 32-bit count.
        reader.ReadInt16();
        int itemCount;
        if (isUnicode)
        {
            itemCount = reader.ReadInt32();
        }
        else
        {
            itemCount = reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadBytes(itemCount * 2);
        }
        // A list over the limit reads no items. A count of zero gives an empty list.
        if (itemCount > MaxDropDownItems)
        {
            return;
        }
        for (int i = 0; i < itemCount; i++)
        {
            data.GetDropDownItems().Add(StringCodec.ReadString(reader, isUnicode, false));
        }
    }

    /// <summary>
    /// Builds an inline OLE shape. The picture stream starts with four 16-bit values, the second
    /// and third being width and height, and the rest is image data. The size is scaled by
    /// 1963/2540, so a width of 2540 gives 1963. A picture stream shorter than 8 bytes sets no
    /// image.
    /// </summary>
    private void WriteEmbeddedObject(CharacterFormat format, int location)
    {
        EmbeddedObjectInfo embeddedObject = this.context.GetEmbeddedObject(location);
        if (embeddedObject == null)
        {
            return;
        }
        ShapeObject shape = new ShapeObject(this.context.GetDocument());
        shape.SetShapeType(ShapeType.OleObject);
        shape.CharacterFormat.ApplyFormat(format);
        shape.TextWrappingStyle = TextWrappingStyle.Inline;
        MemoryStream pictureStream = embeddedObject.GetPictureStream();
        if (pictureStream != null && pictureStream.Length >= 8L)
        {
            // The array holds everything after the 8-byte prefix read below.
            byte[] array = new byte[(int)(pictureStream.Length - 8L)];
            pictureStream.Position = 0L;
            BinaryReader pictureReader = new BinaryReader(pictureStream);
            pictureReader.ReadUInt16();
            int width = pictureReader.ReadUInt16();
            int height = pictureReader.ReadUInt16();
            pictureReader.ReadUInt16();
            pictureStream.Read(array, 0, array.Length);
            shape.ImageData.SetImage(BlobCodec.CreateImage(array, ImageExtent.Create((int)(width / 2540d * 1963d), (int)(height / 2540d * 1963d), 1963d, 1963d)));
            shape.SetProperty(4102, shape.ImageData.ImageBytes);
        }
        MemoryStream metricsStream = embeddedObject.GetMetricsStream();
        if (metricsStream != null)
        {
            BinaryReader metricsReader = new BinaryReader(metricsStream);
            // Width and height are read at offset 20, after four skipped words from offset 12, and
            // the scale factors at offset 44. Example: a scale of 1000 keeps the converted point
            // size unchanged.
            metricsStream.Position = 12L;
            metricsReader.ReadUInt16();
            metricsReader.ReadUInt16();
            metricsReader.ReadUInt16();
            metricsReader.ReadUInt16();
            int width = metricsReader.ReadInt32();
            int height = metricsReader.ReadInt32();
            metricsStream.Position = 44L;
            int scaleX = metricsReader.ReadInt32();
            int scaleY = metricsReader.ReadInt32();
            metricsReader.ReadInt32();
            metricsReader.ReadInt32();
            metricsReader.ReadInt32();
            metricsReader.ReadInt32();
            shape.SetWidth(UnitConverter3.ToPoints(width) * scaleX / 1000d);
            shape.SetHeight(UnitConverter3.ToPoints(height) * scaleY / 1000d);
        }
        this.context.GetOutput().Write((ShapeBase)shape);
    }

    /// <summary>
    /// Reads a picture record at the given data offset and handles only records whose header size
    /// is 68. Anisotropic records carry image bytes right after the header. Shape and ShapeFile
    /// records are passed on to WriteShapePicture, and other mapping modes write nothing.
    /// </summary>
    private void WritePicture(CharacterFormat format, int location)
    {
        this.context.GetDataReader().BaseStream.Position = location;
        BinaryRecord3 record = new BinaryRecord3(this.context.GetDataReader());
        if (record.HeaderSize != 68)
        {
            return;
        }
        RecordType mappingMode = record.MappingMode;
        if (mappingMode == RecordType.Anisotropic)
        {
            int size = record.TotalSize - record.HeaderSize;
            // A total smaller than the header returns without output. A size beyond the end of the
            // stream is cut to the bytes left.
            if (size < 0)
            {
                return;
            }
            Stream dataStream = this.context.GetDataReader().BaseStream;
            long available = Math.Max(0L, dataStream.Length - dataStream.Position);
            if (size > available)
            {
                size = (int)available;
            }
            byte[] bytes = this.context.GetDataReader().ReadBytes(size);
            ShapeObject shape = new ShapeObject(this.context.GetDocument(), ShapeType.Image);
            shape.TextWrappingStyle = TextWrappingStyle.Inline;
            // With no bytes read, the shape is still written, without an image.
            if (bytes.Length > 0)
            {
                shape.ImageData.SetImage(bytes);
                shape.SetProperty(4102, shape.ImageData.ImageBytes);
            }
            shape.CharacterFormat.ApplyFormat(format);
            record.ApplyTo((ShapeBase)shape);
            this.context.GetOutput().Write((ShapeBase)shape);
            return;
        }
        switch (mappingMode)
        {
            case RecordType.Shape:
            {
                int size = record.TotalSize - record.HeaderSize;
                this.WriteShapePicture(record, format, size);
                break;
            }
            case RecordType.ShapeFile:
            {
                string name = StringCodec.ReadString(this.context.GetDataReader(), false, false);
                // The file name's length plus one more byte is subtracted from the body size. The
                // result is then used as WriteShapePicture's shape key.
                int size = record.TotalSize - record.HeaderSize - name.Length - 1;
                this.WriteShapePicture(record, format, size);
                break;
            }
        }
    }

    /// <summary>
    /// Writes nothing for an unknown shape, for an image shape whose image is missing, or for a
    /// record without shape data. Otherwise it copies the format, applies the record, sets the
    /// bullet flag and writes the shape.
    /// </summary>
    private void WriteShapePicture(BinaryRecord3 record, CharacterFormat format, int shapeKey)
    {
        ShapeObject shape = this.context.GetShapeObject(shapeKey);
        if (shape == null)
        {
            return;
        }
        if (IsMissingImage(shape, record))
        {
            return;
        }
        if (!record.HasShapeData())
        {
            return;
        }
        shape.CharacterFormat.CopyFormat(format);
        record.ApplyTo((ShapeBase)shape);
        this.UpdatePictureBullet((ShapeBase)shape);
        this.context.GetOutput().Write((ShapeBase)shape);
    }

    /// <summary>
    /// Makes the shape's picture-bullet flag match whether the context is reading picture bullets.
    /// </summary>
    private void UpdatePictureBullet(ShapeBase shape)
    {
        if (this.context.IsReadingPictureBullets())
        {
            shape.IsPictureBullet = true;
            return;
        }
        if (shape.IsPictureBullet)
        {
            shape.IsPictureBullet = false;
        }
    }

    /// <summary>
    /// True only for an image shape without image data whose record says the image is External or
    /// None.
    /// </summary>
    private static bool IsMissingImage(ShapeObject shape, BinaryRecord3 record)
    {
        if (!shape.IsImage || shape.ImageData.HasImage)
        {
            return false;
        }
        return record.ImageKind == ImageKind2.External || record.ImageKind == ImageKind2.None;
    }

    /// <summary>
    /// Finds the shape bound to this position in the current story's store and reads it by id. A
    /// version above 193 chooses the other binding layout. Text inside the shape is written after
    /// the shape itself.
    /// </summary>
    private void WriteDrawnObject(int position, CharacterFormat format)
    {
        ShapeStore shapeStore = this.context.GetShapeStore(this.anchorKind);
        ShapeBinding binding = shapeStore.FindBinding(position);
        if (binding == null)
        {
            return;
        }
        ShapeBase shape = this.context.ReadShape(binding.ShapeId, StringCodec.ToShapeScope(this.anchorKind));
        if (shape == null)
        {
            return;
        }
        bool isNewFormat = (int)this.context.GetFileInfo().Version > 193;
        binding.Apply(shape, isNewFormat);
        shape.CharacterFormat.ApplyFormat(format);
        // Groups keep their bullet flag. Only single shapes are updated.
        if (!shape.IsGroup)
        {
            this.UpdatePictureBullet(shape);
        }
        this.context.GetOutput().Write(shape);
        this.WriteShapeText(shape);
    }

    /// <summary>
    /// Walks group children recursively. A single shape with a non-empty text record gets its text
    /// written by a nested writer with the text-box anchor, between Write and Remove of the shape.
    /// Non-group shapes are cast to ShapeObject.
    /// </summary>
    private void WriteShapeText(ShapeBase shape)
    {
        if (shape.IsGroup)
        {
            ShapeGroup group = (ShapeGroup)shape;
            for (int i = 0; i < group.ChildObjects.Count; i++)
            {
                this.WriteShapeText(group.ChildObjects[i] as ShapeBase);
            }
            return;
        }
        ShapeStore shapeStore = this.context.GetShapeStore(this.anchorKind);
        ShapeRecord record = shapeStore.FindShapeRecord(shape.Id);
        if (record == null || record.GetLength() <= 0)
        {
            return;
        }
        ShapeObject shapeObject = (ShapeObject)shape;
        if (shapeObject.ShapeType != ShapeType.OleObject)
        {
            // Every shape except an OLE object is marked as a text box before the group check
            // below.
            shapeObject.IsTextbox = true;
        }
        // An OLE object inside a group has no text written.
        if (shapeObject.Owner is ShapeGroup && shapeObject.ShapeType == ShapeType.OleObject)
        {
            return;
        }
        this.context.GetOutput().Write(shapeObject);
        BinaryDocumentWriter writer = new BinaryDocumentWriter(this.context, StringCodec.ToTextBoxAnchor(this.anchorKind));
        writer.WriteRange(record.GetStart(), record.GetLength());
        this.context.GetOutput().Remove(shapeObject);
    }

    /// <summary>
    /// Looks notes up only in the main story. Footnotes are tried first. When no footnote matches,
    /// noteType is Endnote even if no endnote matches either.
    /// </summary>
    private FootnoteRecord FindNote(int position, out FootnoteType noteType)
    {
        FootnoteRecord note = null;
        noteType = FootnoteType.Footnote;
        if (this.anchorKind != AnchorKind.Main)
        {
            return note;
        }
        int index = this.context.GetFileInfo().ToGlobalPosition(position);
        note = this.context.GetFootnotes().GetReference(index);
        if (note != null)
        {
            return note;
        }
        noteType = FootnoteType.Endnote;
        return this.context.GetEndnotes().GetReference(index);
    }

    /// <summary>
    /// A reference whose first character is U+0002 is auto-numbered. Under non-special shading it
    /// returns false, writes nothing and leaves the run to the caller. Otherwise the reference is
    /// written, with custom mark text when not auto-numbered, and the note body comes from a nested
    /// writer. True tells WriteRun that the characters up to end are used.
    /// </summary>
    private bool WriteNote(FootnoteRecord note, FootnoteType noteType, TextSegment segment, int start, int end, ShadingState shading, CharacterFormat format)
    {
        note.IsAutoNumbered = segment.GetChars()[start] == '\u0002';
        if (note.IsAutoNumbered && !shading.isSpecial)
        {
            return false;
        }
        string text = null;
        if (!note.IsAutoNumbered)
        {
            text = new string(segment.GetChars(), start, end - start);
            // Empty mark text under special shading with a symbol is replaced by the decoded
            // symbol. The shading's image name, when present, becomes the font name.
            if (shading.isSpecial && shading.symbol != '\0' && text == "")
            {
                if (shading.imageName != null)
                {
                    format.FontName = shading.imageName;
                }
                char[] value = new char[1];
                value[0] = SymbolCharCodec.DecodeSymbolChar(shading.symbol);
                text = new string(value);
            }
        }
        this.context.GetOutput().Write(noteType, note.IsAutoNumbered, text, format);
        BinaryDocumentWriter writer = new BinaryDocumentWriter(this.context, FootnoteData.GetNoteKind(noteType));
        writer.WriteRange(note.GetStart(), note.GetLength());
        this.context.GetOutput().Commit();
        return true;
    }

    /// <summary>
    /// Finds the reference at this global position and writes its initials, key, author and date.
    /// It then writes the text found between text positions index and index + 1. Example: positions
    /// 0, 12 and 30 with index 1 give a range from 12 of length 18. A position that is not found
    /// writes nothing.
    /// </summary>
    private void WriteAnnotation(int position, CharacterFormat format)
    {
        BookmarkStore bookmarks = this.context.GetBookmarks();
        int index = bookmarks.GetReferences().IndexOf(position);
        if (index < 0)
        {
            return;
        }
        BookmarkEntry entry = bookmarks.GetReferences().GetEntry(index);
        string author = bookmarks.GetAuthor(entry.AuthorIndex);
        this.context.GetOutput().Write(entry.Initials, entry.Key, author, entry.Date, format);
        BinaryDocumentWriter writer = new BinaryDocumentWriter(this.context, AnchorKind.Annotation);
        int textStart = bookmarks.GetTextPositions().GetPosition(index);
        int textEnd = bookmarks.GetTextPositions().GetPosition(index + 1);
        writer.WriteRange(textStart, textEnd - textStart);
        this.context.GetOutput().Rollback();
    }
}
