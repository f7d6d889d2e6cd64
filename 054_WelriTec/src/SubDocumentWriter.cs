/*
 * Turns a binary document's text stream into a sequence of calls on the context's writer. The text
 * is read piece by piece, cut at paragraph, cell and section marks, and each paragraph is written
 * as runs whose character properties are looked up by file position. WriteDocument drives the main
 * story and brackets it with note separators and per-section headers and footers. Headers,
 * separators, notes, comments and text boxes are each written by a fresh instance with a different
 * SubDocumentType, so every story has its own span list, stores and tag stack. Special characters
 * inside runs are passed to WriteCharacter, which emits fields, form fields, pictures, OLE
 * objects, drawn shapes, comments, symbols and tags.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.Shapes;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

/// <summary>
/// One instance writes one story. It keeps the pending paragraph text and the position stores for
/// that story, while the context is shared by all instances.
/// </summary>
internal class SubDocumentWriter
{
    /// <summary>
    /// Matched in WriteCharacter as the symbol character. SplitSegment also splits it off as a
    /// one-character piece when a segment starts with it.
    /// </summary>
    internal const char FieldBeginChar = '(';
    /// <summary>
    /// Compared against the 5-bit result index of a form field, where an equal value switches the
    /// exit-macro and lock handling. It also caps how many drop-down items are read.
    /// </summary>
    internal const int FieldLimit = 25;

    internal static bool isSkippingFields;

    /// <summary>
    /// Shared by every nested writer. It supplies the streams, the tables and the output writer.
    /// </summary>
    private readonly ContextNode context;
    private readonly SubDocumentType subDocumentType;
    private readonly TextBuffer textBuffer;
    /// <summary>
    /// Selects which section's headers and footers are looked up. ProcessSpan advances it at each
    /// accepted section break.
    /// </summary>
    private int sectionIndex;
    /// <summary>
    /// Counts '&lt;' characters seen, so each one takes the next tag definition in order.
    /// </summary>
    private int tagIndex;

    /// <summary>
    /// Text collected since the last finished paragraph. It can cover several pieces, and a
    /// table-cell section break can leave text in it.
    /// </summary>
    private readonly TextSpanList spans = new TextSpanList();
    /// <summary>
    /// Each store is loaded with this story's start position in LoadStores. WriteRun then compares
    /// their NextPosition values with each character position to decide where output must be cut.
    /// </summary>
    private readonly BookmarkApplier bookmarkApplier = new BookmarkApplier();
    private readonly ParagraphStore paragraphStore = new ParagraphStore();
    private readonly RunStore runStore = new RunStore();
    private readonly TableStore tableStore = new TableStore();
    private readonly ListStore listStore = new ListStore();
    private readonly AnnotationStore annotationStore = new AnnotationStore();
    private readonly FieldStore footnoteStore = new FieldStore();
    private readonly FieldStore endnoteStore = new FieldStore();
    private readonly MarkerStore markerStore = new MarkerStore();
    /// <summary>
    /// Holds the tags opened by '&lt;' so that '&gt;' closes only a tag that is still open.
    /// </summary>
    private readonly Stack tagStack = new Stack();

    /// <summary>
    /// Used for the main document story.
    /// </summary>
    internal SubDocumentWriter(ContextNode context)
        : this(context, SubDocumentType.Main)
    {
    }

    /// <summary>
    /// Used for nested stories. The type picks the global position mapping, the shape store and the
    /// note and comment handling.
    /// </summary>
    private SubDocumentWriter(ContextNode context, SubDocumentType subDocumentType)
    {
        this.context = context;
        this.subDocumentType = subDocumentType;
        // Wraps the shared writer and tracks table state across paragraphs.
        textBuffer = new TextBuffer(context.Writer());
    }

    /// <summary>
    /// The order of writer calls is fixed: the document is begun, then all six separators are
    /// written, then the first section, its headers and footers, and its body. Section breaks met
    /// inside ProcessText close and reopen sections themselves, so the final EndSection closes
    /// whichever section is current.
    /// </summary>
    internal void WriteDocument()
    {
        context.Writer().BeginDocument();
        WriteSeparator(FootnoteSeparatorType.FootnoteSeparator);
        WriteSeparator(FootnoteSeparatorType.FootnoteContinuation);
        WriteSeparator(FootnoteSeparatorType.FootnoteContinuationNotice);
        WriteSeparator(FootnoteSeparatorType.EndnoteSeparator);
        WriteSeparator(FootnoteSeparatorType.EndnoteContinuation);
        WriteSeparator(FootnoteSeparatorType.EndnoteContinuationNotice);
        // The section starting at position 0 opens the document. When the file has none, a new
        // default section format is used instead.
        SectionFormat section = context.SectionFormatAt(0);
        if (section == null)
        {
            section = new SectionFormat(context.Document());
        }
        context.Writer().BeginSection(section);
        WriteHeadersFooters();
        context.Writer().BeginBody();
        // Processes the whole main text, from local position 0 through the text length recorded in
        // the file info.
        ProcessText(0, context.FileInfo().TextLength);
        context.Writer().EndBody();
        context.Writer().EndSection();
        context.Writer().EndDocument(context.Settings());
    }

    /// <summary>
    /// Writes the six header and footer stories of the current sectionIndex in this fixed order.
    /// </summary>
    private void WriteHeadersFooters()
    {
        WriteHeaderFooter(HeaderFooterType.HeaderEven);
        WriteHeaderFooter(HeaderFooterType.HeaderOdd);
        WriteHeaderFooter(HeaderFooterType.FooterEven);
        WriteHeaderFooter(HeaderFooterType.FooterOdd);
        WriteHeaderFooter(HeaderFooterType.HeaderFirstPage);
        WriteHeaderFooter(HeaderFooterType.FooterFirstPage);
    }

    /// <summary>
    /// Looks up the story range for this section and type. A missing or empty range writes nothing,
    /// and the writer's Begin and End calls are not made either.
    /// </summary>
    private void WriteHeaderFooter(HeaderFooterType type)
    {
        IntRange range = context.HeaderStories().Find(sectionIndex, type);
        if (range == null || range.Length() <= 0)
        {
            return;
        }
        // A separate instance is used so the caller's pending spans and loaded stores are left
        // untouched while the header text is written.
        SubDocumentWriter reader = new SubDocumentWriter(context, SubDocumentType.Header);
        context.Writer().BeginHeaderFooter(type);
        reader.ProcessText(range.Start(), range.Length());
        context.Writer().EndHeaderFooter();
    }

    /// <summary>
    /// Same pattern as WriteHeaderFooter, but the lookup is not tied to a section.
    /// </summary>
    private void WriteSeparator(FootnoteSeparatorType type)
    {
        IntRange range = context.HeaderStories().Find(type);
        if (range == null || range.Length() <= 0)
        {
            return;
        }
        SubDocumentWriter reader = new SubDocumentWriter(context, SubDocumentType.Header);
        context.Writer().BeginSeparator(type);
        reader.ProcessText(range.Start(), range.Length());
        context.Writer().EndSeparator();
    }

    /// <summary>
    /// Maps a story-local start to a global position and loads the stores there. It then reads
    /// characters from consecutive pieces until length characters are consumed. For example, a
    /// Unicode piece covering positions 100 to 300 at file offset 2000, with start position 150,
    /// gives offset 50. Reading then begins at byte 2100, and the count is the remaining 150
    /// characters, capped at length. Only the first piece uses a non-zero offset.
    /// </summary>
    private void ProcessText(int start, int length)
    {
        int position = context.FileInfo().ToGlobalPosition(subDocumentType, start);
        LoadStores(position);
        int pieceIndex = context.Pieces().IndexOf(position);
        // A position outside every piece produces no output, although the stores have already been
        // loaded.
        if (pieceIndex == -1)
        {
            return;
        }
        int offset = position - context.Pieces().Get(pieceIndex).Range().Start();
        int remaining = length;
        while (remaining > 0 && pieceIndex < context.Pieces().Count())
        {
            FieldState piece = context.Pieces().Get(pieceIndex);
            int filePosition = piece.FileOffset;
            int count = piece.Range().Length();
            if (offset > 0)
            {
                // Unicode pieces store two bytes per character and ANSI pieces store one, so the
                // byte skip depends on the encoding.
                filePosition += offset * (piece.IsUnicode ? 2 : 1);
                count -= offset;
            }
            context.UnicodeReader().BaseStream.Position = filePosition;
            // The last piece may be read only partly, so that exactly length characters are
            // consumed.
            count = count > remaining ? remaining : count;
            BinaryReader reader = piece.IsUnicode ? context.UnicodeReader() : context.AnsiReader();
            char[] chars = reader.ReadChars(count);
            // The PieceReference lets the span map each character index back to a file position
            // and a character position.
            ProcessSpan(new TextSpan(chars, new PieceReference(piece, offset), filePosition));
            remaining -= count;
            pieceIndex++;
            offset = 0;
        }
        // Text left after the last paragraph mark is written as a final paragraph using default
        // paragraph, cell and row properties.
        if (spans.Count > 0)
        {
            CharacterRange2 properties = new CharacterRange2(new ParagraphFormat(), new TableCellState(), new RowFormat(context.Document()));
            FinishParagraph(spans.Get(0), 0, properties);
        }
    }

    /// <summary>
    /// Hands every store its entry table and the start position. This keeps NextPosition and
    /// ApplyAt in WriteRun and FinishParagraph aligned with this story's characters.
    /// </summary>
    private void LoadStores(int position)
    {
        ParagraphNode paragraphs = context.Paragraphs();
        bookmarkApplier.Load(context, (OrderedObjectList)paragraphs.BookmarkEntries(), position);
        paragraphStore.Load(context, (OrderedObjectList)paragraphs.ParagraphEntries(), position);
        DocumentProperties properties = context.Properties();
        runStore.Load(context, (OrderedObjectList)properties.RunEntries(), position);
        tableStore.Load(context, (OrderedObjectList)properties.TableEntries(), position);
        CommentRegistry comments = context.Comments();
        listStore.Load(context, (OrderedObjectList)comments.ListEntries(), position);
        annotationStore.Load(context, (OrderedObjectList)comments.AnnotationEntries(), position);
        NoteTable footnotes = context.Footnotes();
        NoteTable endnotes = context.Endnotes();
        footnoteStore.Load(context, (OrderedObjectList)footnotes.ReferenceTable(), position);
        endnoteStore.Load(context, (OrderedObjectList)endnotes.ReferenceTable(), position);
        markerStore.Load(context, (OrderedObjectList)context.Markers().Entries(), position);
    }

    /// <summary>
    /// Scans one span for paragraph and section marks. Text before each accepted mark becomes part
    /// of the pending paragraph, and text after the last mark is kept in spans for the next span or
    /// for the final flush.
    /// </summary>
    private void ProcessSpan(TextSpan span)
    {
        int segmentStart = 0;
        for (int index = 0; index < span.Chars().Length; index++)
        {
            char ch = span.Chars()[index];
            // A '\a' or '\r' ends a paragraph only when the position after it is listed in the
            // paragraph-end table. Otherwise it stays as ordinary text.
            if (ch == '\a' || ch == '\r')
            {
                if (IsParagraphEnd(span, index))
                {
                    CharacterRange2 properties = AddParagraphSpan(span, segmentStart, index);
                    segmentStart = index + 1;
                    FinishParagraph(span, index, properties);
                }
            }
            else if (ch == '\f' && subDocumentType != SubDocumentType.Footnote && subDocumentType != SubDocumentType.Endnote)
            {
                // The section format is looked up at the character after the break. When none
                // exists there, the form feed is left in the text.
                SectionFormat section = context.SectionFormatAt(span.CharPosition(index + 1));
                if (section == null)
                {
                    continue;
                }
                CharacterRange2 properties = AddParagraphSpan(span, segmentStart, index);
                segmentStart = index + 1;
                // Inside a table the text is added to spans, but the paragraph is not finished and
                // the section does not change.
                if (properties.CellState.TableDepth != 0)
                {
                    continue;
                }
                FinishParagraph(span, index, properties);
                // If the text buffer is still inside a table after finishing the paragraph, the
                // section switch is skipped.
                if (textBuffer.TableState() != 0)
                {
                    continue;
                }
                context.Writer().EndBody();
                context.Writer().EndSection();
                // sectionIndex must advance before WriteHeadersFooters so that the new section's
                // headers are looked up.
                sectionIndex++;
                context.Writer().BeginSection(section);
                WriteHeadersFooters();
                context.Writer().BeginBody();
            }
        }
        // The unfinished tail is queued so the next span can complete the paragraph.
        if (segmentStart < span.Chars().Length)
        {
            spans.Add(new TextSpan(span, segmentStart, span.Chars().Length));
        }
    }

    /// <summary>
    /// Looks up the position just after the mark in the context's paragraph-end table.
    /// </summary>
    private bool IsParagraphEnd(TextSpan span, int index)
    {
        int position = span.FilePosition(index + 1);
        return context.ParagraphEnds().IndexOf(position) >= 0;
    }

    /// <summary>
    /// Adds the segment including the mark itself (end is inclusive) and reads paragraph properties
    /// at the mark's file position. The properties use a summary of all pending spans.
    /// </summary>
    private CharacterRange2 AddParagraphSpan(TextSpan span, int start, int end)
    {
        spans.Add(new TextSpan(span, start, end + 1));
        return context.ReadParagraphProperties(span.FilePosition(end), spans.BuildSummary());
    }

    /// <summary>
    /// Requires at least one pending span, because Complete reads spans.Last(). A row-end mark
    /// writes no paragraph, but bookmark and paragraph-store entries at its position are still
    /// applied. Spans are cleared afterwards in both cases.
    /// </summary>
    private void FinishParagraph(TextSpan span, int index, CharacterRange2 properties)
    {
        textBuffer.Prepare(properties.CellState);
        if (!properties.CellState.IsRowEnd())
        {
            WriteParagraph(properties.ParagraphFormat);
        }
        else
        {
            int position = span.CharPosition(index);
            bookmarkApplier.ApplyAt(position);
            paragraphStore.ApplyAt(position);
        }
        textBuffer.Complete(properties.CellState, properties.RowFormat, spans.Last().EndPosition());
        spans.Clear();
    }

    /// <summary>
    /// Cuts each pending span into runs using the character properties at each file position. For
    /// example, a Unicode span at byte 4000 whose run ends at byte 4010 yields 10 bytes, which is 5
    /// characters, capped at the characters left in the span. WriteRun can shorten the count
    /// through ref, and the loop then resumes at the shortened point.
    /// </summary>
    private void WriteParagraph(ParagraphFormat format)
    {
        context.Writer().BeginParagraph();
        int remaining = spans.TotalTextLength();
        CharacterFormat characterFormat = null;
        CharacterFormatOwner owner = null;
        for (int i = 0; i < spans.Count; i++)
        {
            TextSpan span = spans.Get(i);
            int offset = 0;
            while (offset < span.Chars().Length)
            {
                int filePosition = span.FilePosition(offset);
                int runEnd = context.ReadCharacterProperties(filePosition, span.Piece().Owner().Modifier(), out characterFormat, out owner);
                // A run that ends where it starts stops this span. Any remaining characters of
                // that span are not written.
                if (runEnd == filePosition)
                {
                    break;
                }
                int byteCount = runEnd - filePosition;
                // Forces at least one character per step, so the loop always advances.
                int minimum = span.IsUnicode() ? 2 : 1;
                if (byteCount < minimum)
                {
                    byteCount = minimum;
                }
                int count = byteCount >> (span.IsUnicode() ? 1 : 0);
                int available = span.Chars().Length - offset;
                if (count > available)
                {
                    count = available;
                }
                // The run is the last one of the paragraph when it covers every character still
                // unwritten.
                bool isLast = remaining == count;
                WriteRun(characterFormat, owner, span, offset, ref count, isLast);
                offset += count;
                remaining -= count;
            }
        }
        // The format of the last run read is passed along, and it stays null if no run was read.
        context.Writer().EndParagraph(format, characterFormat);
    }

    /// <summary>
    /// Chooses the next piece to write from text and returns how many characters of the original
    /// text it consumes. Text of at most one character is returned whole. Special-owner text of 10
    /// or more characters with a data offset is replaced by an empty string but still consumed in
    /// full. A long padding run is kept whole. Otherwise the text is cut at the first SegmentBreaks
    /// character, at a character-category change, or before a leading FieldBeginChar. The resulting
    /// piece always has at least one character.
    /// </summary>
    private int SplitSegment(ref string text, CharacterFormatOwner owner)
    {
        int length = text.Length;
        if (text.Length <= 1)
        {
            return length;
        }
        if (text.Length >= 10 && owner.DataOffset != 0 && owner.IsSpecial)
        {
            text = string.Empty;
            return length;
        }
        if (text.Length > 10 && IsPaddingRun(text))
        {
            return length;
        }
        text = text.Trim('\0');
        int index = text.IndexOfAny(NoOpMarker.SegmentBreaks);
        if (index > -1)
        {
            // A break at index 0 still takes one character, so the loop in WriteSegments can
            // always advance.
            if (index == 0)
            {
                index = 1;
            }
            text = text.Substring(0, index);
            // Inside the text before the break, a category change cuts further. FindCategoryChange
            // returns the index of the last character of the first category, so for two matching
            // characters followed by a different one, the piece becomes one character.
            int change = FindCategoryChange(text);
            if (change <= -1)
            {
                return index;
            }
            if (change == 0)
            {
                change = 1;
            }
            text = text.Substring(0, change);
            return change;
        }
        index = FindCategoryChange(text);
        if (index > -1)
        {
            if (index == 0)
            {
                index = 1;
            }
            text = text.Substring(0, index);
            return index;
        }
        // Text with no break and no category change is written whole unless it starts with
        // FieldBeginChar. In that case only that character is split off.
        if (text.Length <= 1 || text[0] != FieldBeginChar)
        {
            return length;
        }
        text = text.Substring(0, 1);
        return 1;
    }

    /// <summary>
    /// True when the text starts with '\0' and every character from index 1 to the end equals its
    /// neighbour. For example, "\0\0\0" and a '\0' followed by repeats of one character both
    /// qualify.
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
    /// Walks the code points, skipping supplementary-plane ones (65536 to 1114111). Each remaining
    /// code point's category is compared with the first one's. It returns count-1 at the first
    /// mismatch and -1 for empty text or when no change occurs. Skipped code points are not
    /// counted.
    /// </summary>
    private int FindCategoryChange(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return -1;
        }
        int count = 0;
        CharacterCategory first = CharacterCategory.Ascii;
        foreach (int codePoint in new CodePointSequence(text))
        {
            if (codePoint >= 65536 && codePoint <= 1114111)
            {
                continue;
            }
            if (count == 0)
            {
                first = XmlReaderFactory.CategoryOf(codePoint);
            }
            if (count > 0 && XmlReaderFactory.CategoryOf(codePoint) != first)
            {
                return count - 1;
            }
            count++;
        }
        return -1;
    }

    /// <summary>
    /// Writes count characters that share one character format, cutting them wherever a store, a
    /// note, '\b' or a special owner needs its own output. For a run that is not last, plain text
    /// stops at the first SegmentBreaks character, and count is shortened through ref so
    /// WriteParagraph continues from there.
    /// </summary>
    private void WriteRun(CharacterFormat format, CharacterFormatOwner owner, TextSpan span, int start, ref int count, bool isLast)
    {
        // A lone '\x15' marks the owner special, so the character goes through WriteCharacter as a
        // field end.
        if (!owner.IsSpecial && count == 1 && span.Chars()[start] == '\x15')
        {
            owner.IsSpecial = true;
        }
        int textStart = start;
        int index = start;
        int end = start + count;
        int originalCount = count;
        // Adding this offset to a span index gives the character position that the stores compare
        // against.
        int positionOffset = span.CharPosition(index) - index;
        while (index < end)
        {
            int position = index + positionOffset;
            bool atNote = footnoteStore.NextPosition() == position || endnoteStore.NextPosition() == position;
            char ch = span.Chars()[index];
            bool atMarker = ch == '\b' || owner.IsSpecial
                || bookmarkApplier.NextPosition() == position
                || paragraphStore.NextPosition() == position
                || runStore.NextPosition() == position
                || tableStore.NextPosition() == position
                || listStore.NextPosition() == position
                || annotationStore.NextPosition() == position
                || markerStore.NextPosition() == position
                || atNote;
            if (!atMarker)
            {
                // A break character at the very start is included. Otherwise the run stops just
                // before it.
                if (!isLast && ch.ToString().IndexOfAny(NoOpMarker.SegmentBreaks) > -1)
                {
                    if (index == textStart)
                    {
                        index++;
                    }
                    count = index - textStart;
                    break;
                }
                index++;
                continue;
            }
            // Each marker character gets its own clone, so changes made in WriteCharacter do not
            // affect the format used for later text.
            CharacterFormat current = (CharacterFormat)format.Clone();
            // Plain text before the marker is flushed first, so store output lands at the correct
            // place. Special owners skip this flush.
            if (!owner.IsSpecial && index > textStart)
            {
                WriteSegments(current, owner, span, textStart, index - textStart);
                textStart = index;
            }
            bookmarkApplier.ApplyAt(position);
            // When the run and paragraph stores point at the same position, paragraph entries are
            // applied before run entries. Otherwise run and table entries come first.
            if (runStore.NextPosition() != paragraphStore.NextPosition())
            {
                runStore.ApplyAt(position);
                tableStore.ApplyAt(position);
                paragraphStore.ApplyAt(position);
            }
            else
            {
                paragraphStore.ApplyAt(position);
                runStore.ApplyAt(position);
                tableStore.ApplyAt(position);
            }
            listStore.ApplyAt(position);
            annotationStore.ApplyAt(position);
            markerStore.ApplyAt(position);
            // Only the store whose next position matches is applied, with footnotes checked first.
            // If the note is written, textStart jumps to end, so the rest of the run is treated as
            // the note mark.
            if (atNote)
            {
                if (footnoteStore.NextPosition() != position)
                {
                    endnoteStore.ApplyAt(position);
                }
                else
                {
                    footnoteStore.ApplyAt(position);
                }
                FootnoteType noteType;
                FootnoteEntry note = FindNote(position, out noteType);
                if (note != null && WriteNote(note, noteType, span, index, end, owner, current))
                {
                    textStart = end;
                }
            }
            else if (ch == '\b' || (owner.IsSpecial && (count == 1 || Array.IndexOf(NoOpMarker.SpecialChars, ch) > -1)))
            {
                // In multi-character special runs, ordinary text before a SpecialChars character
                // is flushed first.
                if (count > 1 && index > textStart && Array.IndexOf(NoOpMarker.SpecialChars, ch) > -1)
                {
                    WriteSegments(current, owner, span, textStart, index - textStart);
                }
                WriteCharacter(ch, position, current, owner);
                textStart = index + 1;
            }
            index++;
        }
        // The last run ends with the paragraph mark, which is excluded here. For a last run
        // "abc\r" starting at 0, index ends at 4 and is decremented to 3, so "abc" is written.
        if (isLast)
        {
            index--;
        }
        if (index > textStart)
        {
            WriteSegments(format, owner, span, textStart, index - textStart);
            // count changes only when the loop shortened it, and it then reports the characters
            // actually handled.
            count = count < originalCount ? index - start : count;
        }
    }

    /// <summary>
    /// Repeatedly takes a piece with SplitSegment and writes it until the whole text has been
    /// consumed. A single '\x01' on its own writes nothing.
    /// </summary>
    private void WriteSegments(CharacterFormat format, CharacterFormatOwner owner, TextSpan span, int start, int length)
    {
        if (length == 0)
        {
            return;
        }
        string text = new string(span.Chars(), start, length);
        if (length == 1 && text[0] == '\x01')
        {
            return;
        }
        int consumed = 0;
        string source = text;
        do
        {
            consumed += SplitSegment(ref text, owner);
            WriteTextPiece(text, format);
            text = source.Substring(consumed);
        }
        while (!string.IsNullOrEmpty(text));
    }

    /// <summary>
    /// Writes each SeparateChars character as its own WriteText call, with the text between them
    /// written in separate calls. For text "ab", then separator S, then "c", the calls are "ab",
    /// "S", "c". Consecutive separators each get a call of their own.
    /// </summary>
    private void WriteTextPiece(string text, CharacterFormat format)
    {
        int index = text.IndexOfAny(NoOpMarker.SeparateChars);
        if (index <= -1)
        {
            context.Writer().WriteText(text, format);
            return;
        }
        int start = 0;
        while (index > -1)
        {
            if (index != start)
            {
                context.Writer().WriteText(text.Substring(start, index - start), format);
                context.Writer().WriteText(text[index].ToString(), format);
            }
            else
            {
                context.Writer().WriteText(text[start].ToString(), format);
            }
            start = index + 1;
            index = text.IndexOfAny(NoOpMarker.SeparateChars, start);
        }
        if (text.Length > start)
        {
            context.Writer().WriteText(text.Substring(start), format);
        }
    }

    /// <summary>
    /// Emits one special character according to its code. The global position is converted to a
    /// local one for the field, comment and shape lookups.
    /// </summary>
    private void WriteCharacter(char ch, int position, CharacterFormat format, CharacterFormatOwner owner)
    {
        int localPosition = context.FileInfo().ToLocalPosition(position);
        switch (ch)
        {
            // An object character becomes a form field, a picture or an OLE object, depending on
            // the owner's flags. All three read from the owner's data offset.
            case '\x01':
                if (owner.HasFieldData)
                {
                    WriteFormField(format, owner.DataOffset);
                }
                else if (!owner.IsOle)
                {
                    WritePicture(format, owner.DataOffset);
                }
                else
                {
                    WriteOleObject(format, owner.DataOffset);
                }
                return;
            // Comment references are resolved only in the main story. In other stories the
            // character is written as it is.
            case '\x05':
                if (subDocumentType != SubDocumentType.Main)
                {
                    context.Writer().WriteChar(ch, format);
                }
                else
                {
                    WriteComment(localPosition, format);
                }
                return;
            case '\b':
                WriteDrawnObject(localPosition, format);
                return;
            case '\x13':
            {
                // When no field entry exists at this position, a new entry is built, so BeginField
                // always gets a type.
                Font2 field = context.Fields().Find(subDocumentType, localPosition);
                if (field == null)
                {
                    field = new Font2(19, 0);
                }
                context.Writer().BeginField(format, field.FieldType());
                return;
            }
            case '\x14':
            {
                EmbeddedObjectStorage storage = null;
                // The field separator carries object storage only for embedded OLE owners.
                if (owner.IsEmbedded && owner.IsOle)
                {
                    storage = context.ObjectStorageAt(owner.DataOffset);
                }
                context.Writer().WriteFieldSeparator(format, storage);
                return;
            }
            case '\x15':
            {
                // A field end with no matching entry is written as neither locked nor dirty.
                bool locked = false;
                bool dirty = false;
                Font2 field = context.Fields().Find(subDocumentType, localPosition);
                if (field != null)
                {
                    locked = field.IsLocked();
                    dirty = field.IsDirty();
                }
                context.Writer().EndField(format, dirty, locked);
                return;
            }
            case FieldBeginChar:
                // Key 400 is removed from this clone before the symbol is written.
                if (format.HasKey(400))
                {
                    format.Remove(400);
                }
                if (!owner.IsSpecial)
                {
                    WriteTextPiece(owner.SymbolChar.ToString(), format);
                }
                else
                {
                    context.Writer().WriteSymbol(owner, format);
                }
                return;
            case '<':
            {
                FontRegistry tags = context.Tags();
                // The index advances even when the definition is missing, so later '<' characters
                // keep their pairing with definitions.
                TagDefinition definition = tags.Get(tagIndex++);
                if (definition == null)
                {
                    return;
                }
                BookmarkSource tag = new BookmarkSource(context.Document(), definition.Kind());
                tag.SetId(definition.Id());
                tag.SetTag(definition.Tag());
                tag.SetTitle(definition.Title());
                foreach (Part part in definition.Parts())
                {
                    tag.Parts().Add(part);
                }
                context.Writer().BeginTag(tag);
                tagStack.Push(tag);
                return;
            }
            case '>':
                // A '>' with no open tag is ignored.
                if (tagStack.Count > 0)
                {
                    tagStack.Pop();
                    context.Writer().EndTag();
                }
                return;
            default:
                context.Writer().WriteChar(ch, format);
                return;
        }
    }

    /// <summary>
    /// Only the three form field types read data. Other fields at an object character write
    /// nothing.
    /// </summary>
    private void WriteFormField(CharacterFormat format, int offset)
    {
        FieldType type = context.Writer().CurrentFieldType();
        if (type == FieldType.FieldFormTextInput || type == FieldType.FieldFormCheckBox || type == FieldType.FieldFormDropDown)
        {
            context.DataReader().BaseStream.Position = offset;
            FormFieldProperties properties = ReadFormField(context.DataReader());
            context.Writer().WriteFormField(properties, format);
        }
    }

    /// <summary>
    /// Returns default properties when the descriptor has no payload. Otherwise it reads the data
    /// and then moves the stream to start plus TotalSize, however many bytes were consumed.
    /// </summary>
    internal static FormFieldProperties ReadFormField(BinaryReader reader)
    {
        FormFieldProperties properties = new FormFieldProperties();
        long start = reader.BaseStream.Position;
        PictureDescriptor header = new PictureDescriptor(reader);
        if (header.TotalSize == header.HeaderSize)
        {
            return properties;
        }
        ReadFormFieldData(reader, properties);
        reader.BaseStream.Position = start + header.TotalSize;
        return properties;
    }

    /// <summary>
    /// A leading uint32 of all ones marks the Unicode layout. Otherwise the four bytes are pushed
    /// back and parsing starts with the flags. The flag bits are: bits 0-1 type, 2-6 result index,
    /// 7 clear on exit, 8 protected, 9 clear for editable, 10 clear for checked, 11-13 text type,
    /// 14 enabled, and 15 has list items. For example, 0x0085 gives type 1, result index 1 and
    /// clear on exit.
    /// </summary>
    private static void ReadFormFieldData(BinaryReader reader, FormFieldProperties properties)
    {
        uint version = reader.ReadUInt32();
        bool isUnicode = version == uint.MaxValue;
        if (!isUnicode)
        {
            reader.BaseStream.Seek(-4L, SeekOrigin.Current);
        }
        int flags = reader.ReadUInt16();
        FormFieldType type = (FormFieldType)(flags & 3);
        properties.FieldKind(type);
        int resultIndex = (flags & 124) >> 2;
        // A drop-down result index is stored only when it is not the FieldLimit value.
        if (type == FormFieldType.DropDown && resultIndex != FieldLimit)
        {
            properties.ResultIndex(resultIndex);
        }
        properties.ClearOnExit((flags & 128) != 0);
        properties.ProtectedFromEdit((flags & 256) != 0);
        properties.Editable((flags & 512) == 0);
        properties.Checked((flags & 1024) == 0);
        properties.TextType((TextFormFieldType)((flags & 14336) >> 11));
        properties.Enabled((flags & 16384) != 0);
        bool hasListItems = (flags & 32768) != 0;
        properties.Width(reader.ReadUInt16());
        properties.MaxLength(reader.ReadUInt16());
        // The ANSI layout has an extra 16-bit word before the label.
        if (!isUnicode)
        {
            reader.ReadUInt16();
        }
        properties.Label(StringCodec.ReadString(reader, isUnicode, true));
        switch (type)
        {
            case FormFieldType.TextInput:
            {
                // A text input always reads this string, but keeps it as the exit macro only when
                // resultIndex is not FieldLimit.
                string text = StringCodec.ReadString(reader, isUnicode, true);
                if (resultIndex != FieldLimit)
                {
                    properties.ExitMacro(text);
                }
                break;
            }
            case FormFieldType.CheckBox:
                properties.Required(reader.ReadUInt16() != 0);
                // When resultIndex equals FieldLimit, the lock state copies the Required value.
                // Otherwise a non-zero index means locked.
                if (resultIndex == FieldLimit)
                {
                    properties.Locked(properties.Required());
                }
                else
                {
                    properties.Locked(resultIndex != 0);
                }
                break;
            case FormFieldType.DropDown:
                properties.SelectedIndex(reader.ReadUInt16());
                break;
            // A type value outside the three handled kinds throws InvalidOperationException.
            default:
                throw new InvalidOperationException(BookmarkStart.DecodeText("", 13));
        }
        properties.FormatText(StringCodec.ReadString(reader, isUnicode, true));
        properties.DefaultText(StringCodec.ReadString(reader, isUnicode, true));
        properties.EntryMacro(StringCodec.ReadString(reader, isUnicode, true));
        properties.HelpText(StringCodec.ReadString(reader, isUnicode, true));
        properties.StatusText(StringCodec.ReadString(reader, isUnicode, true));
        // List items follow only for drop-downs with bit 15 set.
        if (type != FormFieldType.DropDown || !hasListItems)
        {
            return;
        }
        reader.ReadInt16();
        int itemCount;
        if (isUnicode)
        {
            itemCount = reader.ReadInt32();
        }
        else
        {
            // The ANSI layout has a 16-bit count, three more words and itemCount*2 bytes, which
            // are skipped before the strings.
            itemCount = reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadBytes(itemCount * 2);
        }
        // When the count exceeds FieldLimit, no items are read.
        if (itemCount > FieldLimit)
        {
            return;
        }
        for (int i = 0; i < itemCount; i++)
        {
            properties.DropDownItems().Add(StringCodec.ReadString(reader, isUnicode, false));
        }
    }

    /// <summary>
    /// Builds an inline OLE shape from the object storage at offset. A missing storage writes
    /// nothing.
    /// </summary>
    private void WriteOleObject(CharacterFormat format, int offset)
    {
        EmbeddedObjectStorage storage = context.ObjectStorageAt(offset);
        if (storage == null)
        {
            return;
        }
        ShapeObject shape = new ShapeObject(context.Document());
        shape.SetShapeType(ShapeType.OleObject);
        shape.CharacterFormat.CopyFrom(format);
        shape.TextWrappingStyle = TextWrappingStyle.Inline;
        MemoryStream source = storage.SourceStream();
        // The source stream starts with an 8-byte header, with width in bytes 2-3 and height in
        // bytes 4-5. The rest is wrapped as a metafile whose bounds scale each size by 1963/2540.
        // For example, width 5080 becomes 3926.
        if (source != null && source.Length >= 8L)
        {
            byte[] data = new byte[(int)(source.Length - 8L)];
            source.Position = 0L;
            BinaryReader sourceReader = new BinaryReader(source);
            sourceReader.ReadUInt16();
            int width = sourceReader.ReadUInt16();
            int height = sourceReader.ReadUInt16();
            sourceReader.ReadUInt16();
            source.Read(data, 0, data.Length);
            shape.ImageData.SetImageBytes(BlipDataHelper.WrapMetafile(data, PageBounds.Create((int)(width / 2540d * 1963d), (int)(height / 2540d * 1963d), 1963d, 1963d)));
            shape.SetShapeAttribute(4102, shape.ImageData.ImageBytes);
        }
        MemoryStream header = storage.HeaderStream();
        if (header != null)
        {
            BinaryReader headerReader = new BinaryReader(header);
            // The width and height are read as 32-bit values at offset 20, and the scales at
            // offset 44. Sizes pass through TwentiethPointsToPoints and are then multiplied by
            // scale/1000, so a scale of 1000 keeps the size and 500 halves it.
            header.Position = 12L;
            headerReader.ReadUInt16();
            headerReader.ReadUInt16();
            headerReader.ReadUInt16();
            headerReader.ReadUInt16();
            int width = headerReader.ReadInt32();
            int height = headerReader.ReadInt32();
            header.Position = 44L;
            int scaleX = headerReader.ReadInt32();
            int scaleY = headerReader.ReadInt32();
            headerReader.ReadInt32();
            headerReader.ReadInt32();
            headerReader.ReadInt32();
            headerReader.ReadInt32();
            shape.SetWidthValue(UnitConverter.TwentiethPointsToPoints(width) * scaleX / 1000d);
            shape.SetHeightValue(UnitConverter.TwentiethPointsToPoints(height) * scaleY / 1000d);
        }
        context.Writer().WriteShape(shape);
    }

    /// <summary>
    /// Reads a picture descriptor at offset and writes nothing unless its header size is 68. Other
    /// descriptor types not handled below are also skipped.
    /// </summary>
    private void WritePicture(CharacterFormat format, int offset)
    {
        context.DataReader().BaseStream.Position = offset;
        PictureDescriptor header = new PictureDescriptor(context.DataReader());
        if (header.HeaderSize != 68)
        {
            return;
        }
        PicfType type = header.Type;
        if (type == PicfType.Metafile1)
        {
            // A Metafile1 payload is sized from the descriptor and clamped to the bytes left in
            // the stream. A shape is written even when no bytes remain, in which case it has no
            // image data.
            int size = header.TotalSize - header.HeaderSize;
            if (size < 0)
            {
                return;
            }
            Stream dataStream = context.DataReader().BaseStream;
            long available = dataStream.Length - dataStream.Position;
            if (available < 0L)
            {
                available = 0L;
            }
            if (size > available)
            {
                size = (int)available;
            }
            byte[] data = context.DataReader().ReadBytes(size);
            ShapeObject shape = new ShapeObject(context.Document(), ShapeType.Image);
            shape.TextWrappingStyle = TextWrappingStyle.Inline;
            if (data.Length > 0)
            {
                shape.ImageData.SetImageBytes(data);
                shape.SetShapeAttribute(4102, shape.ImageData.ImageBytes);
            }
            shape.CharacterFormat.CopyFrom(format);
            header.ApplyTo(shape);
            context.Writer().WriteShape(shape);
            return;
        }
        switch (type)
        {
            case PicfType.InlineEscher:
                InsertInlineShape(header, format, header.TotalSize - header.HeaderSize);
                return;
            case PicfType.IncludePicture:
            {
                string path = StringCodec.ReadString(context.DataReader(), false, false);
                // For IncludePicture, an ANSI path string precedes the shape data. Its length plus
                // one is subtracted from the payload size.
                int size = header.TotalSize - header.HeaderSize - path.Length - 1;
                InsertInlineShape(header, format, size);
                return;
            }
        }
    }

    /// <summary>
    /// Reads a shape of size bytes from the context. Nothing is written if the shape is null, is an
    /// empty picture, or its descriptor is invalid.
    /// </summary>
    private void InsertInlineShape(PictureDescriptor header, CharacterFormat format, int size)
    {
        ShapeObject shape = context.ReadInlineShape(size);
        if (shape == null)
        {
            return;
        }
        if (IsEmptyPicture(shape, header))
        {
            return;
        }
        if (!header.IsValid())
        {
            return;
        }
        shape.CharacterFormat.ApplyFormat(format);
        header.ApplyTo(shape);
        UpdatePictureBullet(shape);
        context.Writer().WriteShape(shape);
    }

    /// <summary>
    /// The picture-bullet flag follows the context's IsReadingBullets state in both directions.
    /// </summary>
    private void UpdatePictureBullet(ShapeBase shape)
    {
        if (context.IsReadingBullets())
        {
            shape.IsPictureBullet = true;
        }
        else if (shape.IsPictureBullet)
        {
            shape.IsPictureBullet = false;
        }
    }

    /// <summary>
    /// Only image shapes without image data count as empty, and then only when their subtype is
    /// InlineShape or the default value.
    /// </summary>
    private static bool IsEmptyPicture(ShapeObject shape, PictureDescriptor header)
    {
        if (!shape.IsImage || shape.ImageData.HasImage)
        {
            return false;
        }
        return header.SubType == PicfSubType.InlineShape || header.SubType == default(PicfSubType);
    }

    /// <summary>
    /// Finds the shape anchored at this local position in the store for this story type, applies
    /// the anchor, and writes the shape. Its text-box stories follow. A missing anchor or shape
    /// writes nothing.
    /// </summary>
    private void WriteDrawnObject(int position, CharacterFormat format)
    {
        ShapeStore store = ((ShapeDocument2)context).Shapes(subDocumentType);
        ShapeAnchor anchor = store.AnchorAt(position);
        if (anchor == null)
        {
            return;
        }
        ShapeBase shape = context.ShapeById(anchor.ShapeId, StringCodec.ToEscherDrawingType(subDocumentType));
        if (shape == null)
        {
            return;
        }
        // Whether the file version exceeds 193 is passed to ApplyToShape.
        bool isNewFormat = (int)context.FileInfo().Version > 193;
        anchor.ApplyToShape(shape, isNewFormat);
        shape.CharacterFormat.CopyFrom(format);
        // Group shapes keep their picture-bullet flag unchanged.
        if (!shape.IsGroup)
        {
            UpdatePictureBullet(shape);
        }
        context.Writer().WriteShape(shape);
        WriteShapeText(shape);
    }

    /// <summary>
    /// Recurses through group children and writes each child's text-box story with a nested writer.
    /// Shapes without a story, or with an empty one, write nothing.
    /// </summary>
    private void WriteShapeText(ShapeBase shape)
    {
        if (shape.IsGroup)
        {
            ShapeGroup group = (ShapeGroup)shape;
            for (int i = 0; i < group.ChildObjects.Count; i++)
            {
                WriteShapeText(group.ChildObjects[i] as ShapeBase);
            }
            return;
        }
        ShapeStore store = ((ShapeDocument2)context).Shapes(subDocumentType);
        TextBoxStory story = store.FindTextBoxStory(shape.Id);
        if (story == null || story.Length() <= 0)
        {
            return;
        }
        ShapeObject textBox = (ShapeObject)shape;
        // OLE shapes are not marked as text boxes, and OLE shapes inside a group have their text
        // skipped.
        if (textBox.ShapeType != ShapeType.OleObject)
        {
            textBox.IsTextbox = true;
        }
        if (textBox.Owner is ShapeGroup && textBox.ShapeType == ShapeType.OleObject)
        {
            return;
        }
        context.Writer().BeginTextBox(textBox);
        SubDocumentWriter reader = new SubDocumentWriter(context, StringCodec.ResolveTextBoxType(subDocumentType));
        reader.ProcessText(story.Start(), story.Length());
        context.Writer().EndTextBox(textBox);
    }

    /// <summary>
    /// Notes are looked up only in the main story. Footnotes are checked first, then endnotes. When
    /// neither is found it returns null, with noteType left as Endnote.
    /// </summary>
    private FootnoteEntry FindNote(int position, out FootnoteType noteType)
    {
        FootnoteEntry note = null;
        noteType = FootnoteType.Footnote;
        if (subDocumentType != SubDocumentType.Main)
        {
            return note;
        }
        int localPosition = context.FileInfo().ToLocalPosition(position);
        note = context.Footnotes().GetNoteRange(localPosition);
        if (note != null)
        {
            return note;
        }
        noteType = FootnoteType.Endnote;
        note = context.Endnotes().GetNoteRange(localPosition);
        return note;
    }

    private bool WriteNote(FootnoteEntry note, FootnoteType noteType, TextSpan span, int start, int end, CharacterFormatOwner owner, CharacterFormat format)
    {
        // A '\x02' mark means an auto-numbered note. For that case a non-special owner returns
        // false, so WriteRun does not skip the rest of the run.
        note.IsAutoNumbered = span.Chars()[start] == '\x02';
        string mark = null;
        if (note.IsAutoNumbered)
        {
            if (!owner.IsSpecial)
            {
                return false;
            }
        }
        else
        {
            // A custom mark is the rest of the run. When a special owner has a symbol character
            // and the mark equals a fixed decoded string, the mark becomes that symbol mapped
            // through ToPlainChar, with the symbol font applied when one is set.
            mark = new string(span.Chars(), start, end - start);
            if (owner.IsSpecial && owner.SymbolChar != 0 && mark == BookmarkStart.DecodeText("", 12))
            {
                if (owner.SymbolFont != null)
                {
                    format.FontName = owner.SymbolFont;
                }
                mark = new string(new char[] { PrivateUseEncoder.ToPlainChar(owner.SymbolChar) });
            }
        }
        context.Writer().BeginFootnote(noteType, note.IsAutoNumbered, mark, format);
        // Returning true tells WriteRun that the run's remaining characters were consumed as the
        // mark.
        SubDocumentWriter reader = new SubDocumentWriter(context, NoteTable.ToSubDocumentType(noteType));
        reader.ProcessText(note.Start(), note.Length());
        context.Writer().EndFootnote();
        return true;
    }

    /// <summary>
    /// Finds the comment whose reference sits at this local position. Its text runs from its range
    /// start to the next range start, so index+1 must exist in the range table.
    /// </summary>
    private void WriteComment(int position, CharacterFormat format)
    {
        CommentRegistry comments = context.Comments();
        int index = comments.References().IndexOf(position);
        if (index < 0)
        {
            return;
        }
        CommentReference reference = comments.References().Get(index);
        string author = comments.AuthorName(reference.AuthorIndex);
        context.Writer().BeginComment(reference.Id, reference.Initials, author, reference.Timestamp, format);
        SubDocumentWriter reader = new SubDocumentWriter(context, SubDocumentType.Comment);
        int start = comments.Ranges().PositionAt(index);
        int end = comments.Ranges().PositionAt(index + 1);
        reader.ProcessText(start, end - start);
        context.Writer().EndComment();
    }
}
