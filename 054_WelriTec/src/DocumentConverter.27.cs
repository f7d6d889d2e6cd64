/*
 * Converts a binary word-processing document's text into a sequence of calls on the writer
 * returned by m_document.Context2(). The first section's body is preceded by the six note
 * separators and by that section's headers and footers. ReadText maps a story offset to a document
 * position and walks the piece table, reading characters through the Unicode or ANSI reader.
 * ProcessRuns splits those characters at paragraph marks and section breaks, buffering the pieces
 * in m_runs until WriteParagraph flushes them. WriteRuns slices each paragraph by character-format
 * runs, and WriteRun steps a set of position trackers to send characters either to plain text
 * output or to WriteSpecialChar, which handles fields, pictures, shapes, comments, notes and
 * custom XML. Nested stories such as headers, notes, comments and text boxes are read by new
 * converter instances that share m_document and its writer, so every Start call is paired with its
 * End call around the nested read.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Reads the document text.
/// </summary>
internal partial class DocumentConverter
{
    #region Constants
    //character that opens a symbol run.
    internal const char OpenParen = '(';
    internal const int MaxFieldDepth = 25;
    #endregion

    #region Fields
    //parent document.
    private readonly DocumentContext5 m_document;
    //runs of the current paragraph.
    private readonly RunList m_runs = new RunList();
    //content level of the text read by this instance.
    private readonly ContentLevel m_contentLevel;
    //table nesting state.
    private readonly TableNestingTracker m_tableTracker;
    //Section index.
    private int m_sectionIndex;
    //Custom xml index.
    private int m_customXmlIndex;
    //open custom xml nodes.
    private readonly Stack m_customXmlStack = new Stack();

    internal static bool UseAlternateFormat;

    #endregion

    #region Constructor
    /// <summary>
    /// Entry constructor for the main story; nested stories use the private constructor with their
    /// own content level.
    /// </summary>
    internal DocumentConverter(DocumentContext5 a_document) : this(a_document, ContentLevel.Main) { }

    /// <summary>
    /// Every instance builds its own tracker objects, so a nested reader never moves the trackers
    /// of the reader that created it; only the document, and through it the writer context, is
    /// shared.
    /// </summary>
    private DocumentConverter(DocumentContext5 a_document, ContentLevel a_contentLevel)
    {
        ShadingTracker = new ShadingExporter();
        HighlightTracker = new ItemTraverser();
        BoldTracker = new BoldExporter();
        ItalicTracker = new ItalicExporter();
        UnderlineTracker = new UnderlineExporter();
        StrikeTracker = new ItemValueWriter();
        HiddenTracker = new ToggleExporter();
        CapsTracker = new ToggleExporter();
        SizeTracker = new SizeExporter();
        m_document = a_document;
        m_contentLevel = a_contentLevel;
        // The table nesting tracker is bound to the shared writer context, so table rows and cells
        // found in this story are reported to the same output as the text.
        m_tableTracker = new TableNestingTracker(m_document.Context2());
    }
    #endregion

    #region Methods

    /// <summary>
    /// Writer call order is StartDocument, the six note separators, StartSection with the
    /// properties at position 0, the section's headers and footers, StartBody, the main text, then
    /// EndBody, EndSection and EndDocument. Section breaks found in ProcessRuns close and reopen
    /// the section and body in between, so the final EndBody and EndSection close whichever section
    /// is open last.
    /// </summary>
    internal void ExportDocument()
    {
        m_document.Context2().StartDocument();
        //Footnote and endnote separators.
        this.ReadNoteSeparator(FootnoteId.FootnoteSeparator);
        this.ReadNoteSeparator(FootnoteId.FootnoteContinuation);
        this.ReadNoteSeparator(FootnoteId.FootnoteContinuationNotice);
        this.ReadNoteSeparator(FootnoteId.EndnoteSeparator);
        this.ReadNoteSeparator(FootnoteId.EndnoteContinuation);
        this.ReadNoteSeparator(FootnoteId.EndnoteContinuationNotice);

        // When no section properties exist at position 0, a default SectionProperties built from
        // the document is used, so StartSection always receives a value.
        SectionProperties section = m_document.FindFormattingRun(0);
        if (section == null)
        {
            section = new SectionProperties(m_document.Document2());
        }
        m_document.Context2().StartSection(section);
        //HeaderFooter Text.
        this.ReadHeadersFooters();
        //Main Text.
        m_document.Context2().StartBody();
        // The main story starts at story offset 0 and spans MainTextLength characters; ReadText
        // converts the offset using the Main content level.
        this.ReadText(0, m_document.FileInfo().MainTextLength);
        m_document.Context2().EndBody();
        m_document.Context2().EndSection();
        m_document.Context2().EndDocument(m_document.HasPreviousRun());
    }

    /// <summary>
    /// Reads the header footer texts of the current section.
    /// </summary>
    private void ReadHeadersFooters()
    {
        // The six kinds are read in a fixed order against m_sectionIndex, which ProcessRuns
        // increments at each section break before it calls this method again for the new section.
        this.ReadHeaderFooter(WelriTec.Documents.HeaderFooterType.HeaderEven);
        this.ReadHeaderFooter(WelriTec.Documents.HeaderFooterType.HeaderOdd);
        this.ReadHeaderFooter(WelriTec.Documents.HeaderFooterType.FooterEven);
        this.ReadHeaderFooter(WelriTec.Documents.HeaderFooterType.FooterOdd);
        this.ReadHeaderFooter(WelriTec.Documents.HeaderFooterType.HeaderFirstPage);
        this.ReadHeaderFooter(WelriTec.Documents.HeaderFooterType.FooterFirstPage);
    }

    /// <summary>
    /// Reads header footer text.
    /// </summary>
    /// <param name="a_hfType">The header footer type.</param>
    private void ReadHeaderFooter(WelriTec.Documents.HeaderFooterType a_hfType)
    {
        // GetRange looks up the range by current section index and kind; a null or empty range
        // produces no output, not even the StartHeaderFooter and EndHeaderFooter pair.
        IndexRange content = this.m_document.HeaderFooters().GetRange(this.m_sectionIndex, a_hfType);

        if (content != null && content.Length > 0)
        {
            // A separate converter at HeaderFooter level reads the range, so its run buffer and
            // trackers leave this instance's unfinished paragraph untouched.
            DocumentConverter tempReader = new DocumentConverter(this.m_document, ContentLevel.HeaderFooter);
            this.m_document.Context2().StartHeaderFooter(a_hfType);
            tempReader.ReadText(content.Start, content.Length);
            this.m_document.Context2().EndHeaderFooter();
        }
    }

    /// <summary>
    /// Reads a footnote or endnote separator text.
    /// </summary>
    /// <param name="a_noteId">The separator part.</param>
    private void ReadNoteSeparator(FootnoteId a_noteId)
    {
        // Separators are looked up by note id alone, with no section index, and ExportDocument
        // reads them once before the first section.
        IndexRange content = this.m_document.HeaderFooters().GetRange(a_noteId);

        if (content != null && content.Length > 0)
        {
            // Separator text is read at HeaderFooter content level, the same level used for
            // headers and footers.
            DocumentConverter tempReader = new DocumentConverter(this.m_document, ContentLevel.HeaderFooter);
            this.m_document.Context2().StartNoteSeparator(a_noteId);
            tempReader.ReadText(content.Start, content.Length);
            this.m_document.Context2().EndNoteSeparator();
        }
    }

    /// <summary>
    /// Reads the data.
    /// </summary>
    /// <param name="a_offset">The text offset.</param>
    /// <param name="a_textLength">Length of the text.</param>
    private void ReadText(int a_offset, int a_textLength)
    {
        // The story offset becomes an absolute position for this content level, and the trackers
        // are attached there before any character is read, so their indexes are compared against
        // positions in the same coordinate space.
        int position = m_document.FileInfo().ToDocumentPosition(m_contentLevel, a_offset);
        this.AttachTrackers(position);
        // If no piece contains the position, nothing is read or written.
        int pieceIndex = m_document.Pieces().FindPiece(position);
        if (pieceIndex == -1)
        {
            return;
        }

        // pieceOffset is the character offset inside the first piece. Only the first piece can be
        // entered midway, because the offset is reset to 0 at the end of each iteration.
        int pieceOffset = position - m_document.Pieces().GetPiece(pieceIndex).Range().Start();
        int remaining = a_textLength;
        // The loop ends when the requested length is consumed or the pieces run out. Example: a
        // 100-character piece starting at 40, with position 70 and length 50, gives pieceOffset 30
        // and count 70; the count is capped to 50, so one pass finishes the read.
        while (remaining > 0 && pieceIndex < m_document.Pieces().Count())
        {
            Record piece = m_document.Pieces().GetPiece(pieceIndex);
            int filePosition = piece.FileOffset;
            int count = piece.Range().Length();
            if (pieceOffset > 0)
            {
                // Unicode pieces take two bytes per character and ANSI pieces one, so the
                // character offset is scaled to a byte offset; for example, offset 30 in a Unicode
                // piece advances the file position by 60.
                filePosition = filePosition + pieceOffset * (piece.IsUnicode ? 2 : 1);
                count -= pieceOffset;
            }

            //Set the stream position.
            m_document.UnicodeReader().BaseStream.Position = (long)filePosition;
            // A piece may hold more characters than the story still needs, so the read is capped
            // to what remains.
            count = count > remaining ? remaining : count;
            BinaryReader reader = piece.IsUnicode ? m_document.UnicodeReader() : m_document.AnsiReader();
            //Real text.
            char[] text = reader.ReadChars(count);
            // The RunSource keeps the piece, the offset into it and the file position, so later
            // code can map a buffer index back to a file offset with GetFileOffset and to a
            // character position with GetCharPosition.
            this.ProcessRuns(new RunSource(text, new RunPosition(piece, pieceOffset), filePosition));
            remaining -= count;
            pieceIndex++;
            pieceOffset = 0;
        }

        // Characters read after the last paragraph end stay buffered in m_runs. They are flushed
        // here as one paragraph with a new ParagraphFormat, StateHolder and RowFormat, using the
        // first buffered run and index 0 as the position source.
        if (m_runs.Count > 0)
        {
            FormatBundle format = new FormatBundle(new WelriTec.Formatting.ParagraphFormat(), new StateHolder(), new WelriTec.Formatting.RowFormat((WelriTec.Interface.IDocument)m_document.Document2()));
            this.WriteParagraph(m_runs.Get(0), 0, format);
        }
    }

    /// <summary>
    /// Each tracker is bound to one table of the document and positioned at the start of the story.
    /// WriteRun later compares each tracker's current index with every character position to find
    /// where a tracked entry begins.
    /// </summary>
    private void AttachTrackers(int a_position)
    {
        DocumentPart part = m_document.CharacterTables();
        ShadingTracker.Attach(m_document, (PageTable)part.ShadingTable(), a_position);
        HighlightTracker.Attach(m_document, (PageTable)part.HighlightTable(), a_position);
        BorderSet borders = m_document.Borders();
        BoldTracker.Attach(m_document, (PageTable)borders.BoldTable(), a_position);
        ItalicTracker.Attach(m_document, (PageTable)borders.ItalicTable(), a_position);
        TableStore annotations = m_document.Annotations();
        UnderlineTracker.Attach(m_document, (PageTable)annotations.StartTable(), a_position);
        StrikeTracker.Attach(m_document, (PageTable)annotations.EndTable(), a_position);
        NoteCollection footnotes = m_document.Footnotes();
        NoteCollection endnotes = m_document.Endnotes();
        HiddenTracker.Attach(m_document, (PageTable)footnotes.ReferenceTable(), a_position);
        CapsTracker.Attach(m_document, (PageTable)endnotes.ReferenceTable(), a_position);
        SizeTracker.Attach(m_document, (PageTable)m_document.Ranges().Table(), a_position);
    }

    /// <summary>
    /// Splits the text into paragraphs and sections.
    /// </summary>
    private void ProcessRuns(RunSource a_source)
    {
        // start marks the first character of this chunk that has not yet been moved into m_runs;
        // text before a break is closed into a run, and text after the last break is buffered at
        // the end, so a paragraph that spans several pieces is joined across calls.
        int start = 0;
        for (int index = 0; index < a_source.Chars().Length; index++)
        {
            char ch = a_source.Chars()[index];
            if (ch == '\u0007' || ch == '\r')
            {
                // A cell mark or carriage return ends a paragraph only when the paragraph table
                // has an entry at the file offset just past it; otherwise the character stays in
                // the run as ordinary text.
                if (this.IsParagraphEnd(a_source, index))
                {
                    // CloseRun includes the mark itself in the closed run and loads the paragraph
                    // format at the mark, and start moves past the mark so that it is not buffered
                    // twice.
                    FormatBundle format = this.CloseRun(a_source, start, index);
                    start = index + 1;
                    this.WriteParagraph(a_source, index, format);
                }
            }
            else if (ch == '\f')
            {
                // Inside footnote and endnote stories a form feed is never treated as a section
                // break and stays in the text.
                if (m_contentLevel == ContentLevel.Footnote || m_contentLevel == ContentLevel.Endnote)
                {
                    continue;
                }
                // Section properties are looked up at the character after the form feed; if none
                // exist there, the form feed is kept as ordinary text.
                SectionProperties section = m_document.FindFormattingRun(a_source.GetCharPosition(index + 1));
                if (section == null)
                {
                    continue;
                }
                FormatBundle format = this.CloseRun(a_source, start, index);
                start = index + 1;
                // When the loaded state has a non-zero Level, the closed run stays in m_runs and
                // is written together with the text that follows, and no section break is emitted.
                if (format.State.Level != 0)
                {
                    continue;
                }
                this.WriteParagraph(a_source, index, format);
                // After the paragraph is written, the section break is emitted only if the table
                // tracker reports state 0; otherwise the writer stays in the current section.
                if (m_tableTracker.CurrentState != 0)
                {
                    continue;
                }
                //Section break.
                m_document.Context2().EndBody();
                m_document.Context2().EndSection();
                m_sectionIndex++;
                m_document.Context2().StartSection(section);
                this.ReadHeadersFooters();
                m_document.Context2().StartBody();
            }
        }

        // Trailing characters with no break after them are buffered, so the next chunk or the
        // final flush in ReadText continues the same paragraph.
        if (start < a_source.Chars().Length)
        {
            m_runs.Add(new RunSource(a_source, start, a_source.Chars().Length));
        }
    }

    /// <summary>
    /// Looks up the file offset of the character after the mark; any non-negative index from the
    /// paragraph table counts as a paragraph end.
    /// </summary>
    private bool IsParagraphEnd(RunSource a_source, int a_index)
    {
        int filePosition = a_source.GetFileOffset(a_index + 1);
        return m_document.ParagraphTable().IndexOf(filePosition) >= 0;
    }

    /// <summary>
    /// The run covers a_start through a_end inclusive, so start 0 and end 5 add six characters
    /// including the mark. The format is then loaded at the mark's file offset, using the modifier
    /// from the buffered runs.
    /// </summary>
    private FormatBundle CloseRun(RunSource a_source, int a_start, int a_end)
    {
        m_runs.Add(new RunSource(a_source, a_start, a_end + 1));
        return m_document.LoadRunFormat(a_source.GetFileOffset(a_end), m_runs.GetModifier());
    }

    /// <summary>
    /// ProcessRow updates the table state before anything is written. When ComputeVisibility
    /// returns false, the buffered runs are written. When it returns true, only the shading and
    /// highlight trackers are moved to the mark position. In both cases WriteCell receives the last
    /// character of the last run, and the buffer is then cleared.
    /// </summary>
    private void WriteParagraph(RunSource a_source, int a_index, FormatBundle a_format)
    {
        m_tableTracker.ProcessRow(a_format.State);
        if (!a_format.State.ComputeVisibility())
        {
            this.WriteRuns(a_format.ParagraphFormat);
        }
        else
        {
            int position = a_source.GetCharPosition(a_index);
            ShadingTracker.MoveTo(position);
            HighlightTracker.MoveTo(position);
        }
        // m_runs.Last() needs at least one buffered run. CloseRun always adds one before
        // WriteParagraph is called, and ReadText checks Count before its final flush.
        m_tableTracker.WriteCell(a_format.State, a_format.RowFormat, m_runs.Last().LastChar());
        m_runs.Clear();
    }

    /// <summary>
    /// For each buffered run, the document returns the character format at the current file offset
    /// together with the file offset where that format ends, and the byte span is turned into a
    /// character count. Example: in a Unicode run, filePosition 1000 and runEnd 1010 give 10 bytes,
    /// which is 5 characters.
    /// </summary>
    private void WriteRuns(WelriTec.Formatting.ParagraphFormat a_paragraphFormat)
    {
        m_document.Context2().StartParagraph();
        int remaining = m_runs.TotalLength();
        WelriTec.Formatting.CharacterFormat characterFormat = null;
        for (int i = 0; i < m_runs.Count; i++)
        {
            RunSource run = m_runs.Get(i);
            int index = 0;
            while (index < run.Chars().Length)
            {
                int filePosition = run.GetFileOffset(index);
                FormatState state;
                int runEnd = m_document.GetCharacterFormat(filePosition, run.Position().Piece().PropertyModifier(), out characterFormat, out state);
                // A format run that ends where it starts would make no progress, so the rest of
                // this run is skipped and the loop moves on to the next buffered run.
                if (runEnd == filePosition)
                {
                    break;
                }
                int bytes = runEnd - filePosition;
                // A span shorter than one character, such as one byte in a Unicode run, is widened
                // to one character so the loop always advances.
                if (bytes < (run.IsUnicode() ? 2 : 1))
                {
                    bytes = run.IsUnicode() ? 2 : 1;
                }
                int count = bytes >> (run.IsUnicode() ? 1 : 0);
                int available = run.Chars().Length - index;
                // A format run can extend past the end of this buffered run, so the count is
                // clamped to the characters left in it.
                if (count > available)
                {
                    count = available;
                }
                // isLast is true only for the slice that ends exactly at the paragraph's total
                // length; WriteRun then leaves out that slice's final character.
                bool isLast = remaining == count;
                // WriteRun may lower count through ref when it stops early at a special character,
                // so index advances only by what was consumed, and the next iteration asks for the
                // format again from that point.
                this.WriteRun(characterFormat, state, run, index, ref count, isLast);
                index += count;
                remaining -= count;
            }
        }
        // EndParagraph receives the character format of the last slice processed, or null when no
        // slice was processed.
        m_document.Context2().EndParagraph(a_paragraphFormat, characterFormat);
    }

    /// <summary>
    /// Decides how many leading characters of a_text form the next output piece, shortens a_text to
    /// that piece and returns the number of source characters consumed. Text of one character or
    /// fewer is returned whole. In Bold state with a non-zero Index, text of ten or more characters
    /// is consumed entirely but emptied. Padding longer than ten characters is kept whole.
    /// </summary>
    private int SplitRun(ref string a_text, FormatState a_state)
    {
        int length = a_text.Length;
        if (a_text.Length <= 1)
        {
            return length;
        }
        if (a_text.Length >= 10 && a_state.Index != 0 && a_state.Bold)
        {
            a_text = string.Empty;
            return length;
        }
        if (a_text.Length > 10 && this.IsPadding(a_text))
        {
            return length;
        }

        // new char[1] holds a single '\0', so Trim strips NUL characters from both ends before the
        // split points are searched.
        a_text = a_text.Trim(new char[1]);
        // The piece is first cut before the first special character; a special character at index
        // 0 becomes a piece of its own. Example: a first special character at index 3 gives a
        // three-character piece, which CountSameCategory may shorten further.
        int index = a_text.IndexOfAny(CharSets.SpecialChars);
        if (index > -1)
        {
            if (index == 0)
            {
                index = 1;
            }
            a_text = a_text.Substring(0, index);
            // A result of -1 means no category change was found within the piece, so the cut at
            // the special character stands; a result of 0 is widened to one character.
            int count = this.CountSameCategory(a_text);
            if (count <= -1)
            {
                return index;
            }
            if (count == 0)
            {
                count = 1;
            }
            a_text = a_text.Substring(0, count);
            return count;
        }

        // Without any special character, the piece ends at the first category change, again with 0
        // widened to 1.
        index = this.CountSameCategory(a_text);
        if (index > -1)
        {
            if (index == 0)
            {
                index = 1;
            }
            a_text = a_text.Substring(0, index);
            return index;
        }

        // A leading OpenParen followed by more text is split off as a one-character piece.
        if (a_text.Length > 1 && a_text[0] == OpenParen)
        {
            a_text = a_text.Substring(0, 1);
            return 1;
        }
        return length;
    }

    /// <summary>
    /// Returns true when the first character is '\0' and every character from index 1 to the end is
    /// the same. For example, "\0xxxx" counts as padding and "\0xxy" does not. Text of one or two
    /// characters passes as long as it starts with '\0'.
    /// </summary>
    private bool IsPadding(string a_text)
    {
        if (a_text[0] != '\0')
        {
            return false;
        }
        for (int i = 1; i < a_text.Length - 1; i++)
        {
            if (a_text[i] != a_text[i + 1])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Walks the text by code point with CharEnumerable. Code points in 65536..1114111 are skipped
    /// and not counted. The category of the first counted code point is remembered, and at the
    /// first code point with a different category the method returns count - 1. Example: two
    /// letters followed by a digit reach the digit with count 2 and return 1. The method returns -1
    /// for empty text or when no change occurs.
    /// </summary>
    private int CountSameCategory(string a_text)
    {
        if (string.IsNullOrEmpty(a_text) || a_text.Length <= 0)
        {
            return -1;
        }

        int count = 0;
        CharCategory first = default(CharCategory);
        foreach (int codePoint in new CharEnumerable(a_text))
        {
            if (codePoint >= 65536 && codePoint <= 1114111)
            {
                continue;
            }
            if (count == 0)
            {
                first = XmlReaderFactory.GetCategory(codePoint);
            }
            else if (XmlReaderFactory.GetCategory(codePoint) != first)
            {
                return count - 1;
            }
            count++;
        }
        return -1;
    }

    /// <summary>
    /// Scans a_count characters from a_start. Plain characters that no tracker marks collect as
    /// pending text from textStart. A character that is '\b', is in Bold state, sits at a tracker's
    /// current index or is a note reference triggers handling: pending text is flushed, the
    /// trackers move to that position, and the character is written as a note or a special
    /// character. a_count is lowered when the slice stops early.
    /// </summary>
    private void WriteRun(WelriTec.Formatting.CharacterFormat a_format, FormatState a_state, RunSource a_run, int a_start, ref int a_count, bool a_isLast)
    {
        if (!a_state.Bold && a_count == 1 && a_run.Chars()[a_start] == '\u0015')
        {
            a_state.Bold = true;
        }

        int textStart = a_start;
        int index = a_start;
        int end = a_start + a_count;
        int originalCount = a_count;
        bool atNote = false;
        // offset turns a buffer index into an absolute character position (position = index +
        // offset) and is computed once from the slice's first character.
        int offset = a_run.GetCharPosition(index) - index;

        for (; index < end; index++)
        {
            int position = index + offset;
            // The Hidden and Caps trackers are attached to the footnote and endnote reference
            // tables, so a hit on either marks this character as a note reference.
            if (HiddenTracker.GetCurrentIndex() == position || CapsTracker.GetCurrentIndex() == position)
            {
                atNote = true;
            }
            char ch = a_run.Chars()[index];

            // This branch handles an ordinary character: not '\b', not in Bold state, not a note
            // reference, and at no tracker's current index.
            if (ch != '\b' && !a_state.Bold
                && ShadingTracker.GetCurrentIndex() != position
                && HighlightTracker.GetCurrentIndex() != position
                && BoldTracker.GetCurrentIndex() != position
                && ItalicTracker.GetCurrentIndex() != position
                && UnderlineTracker.GetCurrentIndex() != position
                && StrikeTracker.GetCurrentIndex() != position
                && SizeTracker.GetCurrentIndex() != position
                && !atNote)
            {
                // In the last slice, ordinary characters simply accumulate; after the loop the
                // final character is dropped.
                if (a_isLast)
                {
                    continue;
                }
                // Characters outside SpecialChars accumulate as pending text.
                if (ch.ToString().IndexOfAny(CharSets.SpecialChars) <= -1)
                {
                    continue;
                }
                // A special character in a slice that is not the last one ends the slice. If it is
                // the first pending character, it is taken alone and a_count becomes 1. Otherwise
                // the slice stops before it; for example, a_start 4 with the special character at
                // 7 gives a_count 3, and WriteRuns resumes at 7.
                if (index == textStart)
                {
                    index++;
                }
                a_count = index - textStart;
                break;
            }

            // Each handled character gets its own clone of the format, so note and symbol handling
            // can change FontName or remove key 400 without changing a_format.
            WelriTec.Formatting.CharacterFormat charFormat = (WelriTec.Formatting.CharacterFormat)a_format.Clone();
            // Outside Bold state, pending ordinary text is written before the handled character.
            // In Bold state it is only flushed by the break-character branch below.
            if (!a_state.Bold && index > textStart)
            {
                this.WriteText(charFormat, a_state, a_run, textStart, index - textStart);
                textStart = index;
            }

            // Every tracker except the note trackers moves to this position. When the Bold and
            // Highlight trackers are at different indexes, Bold and Italic move before Highlight;
            // otherwise Highlight moves first.
            ShadingTracker.MoveTo(position);
            if (BoldTracker.GetCurrentIndex() != HighlightTracker.GetCurrentIndex())
            {
                BoldTracker.MoveTo(position);
                ItalicTracker.MoveTo(position);
                HighlightTracker.MoveTo(position);
            }
            else
            {
                HighlightTracker.MoveTo(position);
                BoldTracker.MoveTo(position);
                ItalicTracker.MoveTo(position);
            }
            UnderlineTracker.MoveTo(position);
            StrikeTracker.MoveTo(position);
            SizeTracker.MoveTo(position);

            // When both note trackers match, the Hidden tracker is the one moved. If GetNote finds
            // a note and WriteNote writes it, textStart jumps to the slice end, so the rest of the
            // slice is not written again as text.
            if (atNote)
            {
                atNote = false;
                if (HiddenTracker.GetCurrentIndex() == position)
                {
                    HiddenTracker.MoveTo(position);
                }
                else
                {
                    CapsTracker.MoveTo(position);
                }
                WelriTec.FootnoteType noteType;
                AnchoredBox note = this.GetNote(position, out noteType);
                if (note != null && this.WriteNote(note, noteType, a_run, index, end, a_state, charFormat))
                {
                    textStart = end;
                }
            }
            else if ((a_state.Bold && (a_count == 1 || Array.IndexOf<char>(CharSets.BreakChars, ch) > -1)) || ch == '\b')
            {
                if (a_count > 1 && index > textStart && Array.IndexOf<char>(CharSets.BreakChars, ch) > -1)
                {
                    this.WriteText(charFormat, a_state, a_run, textStart, index - textStart);
                }
                this.WriteSpecialChar(ch, position, charFormat, a_state);
                // The special character itself is consumed, so pending text resumes after it.
                textStart = index + 1;
            }
        }

        // For the paragraph's last slice the final character is excluded from the text written
        // here.
        if (a_isLast)
        {
            index--;
        }
        // Nothing is pending when index has not moved past textStart.
        if (index <= textStart)
        {
            return;
        }
        // The remaining pending text is written with the caller's a_format rather than a clone.
        this.WriteText(a_format, a_state, a_run, textStart, index - textStart);
        // a_count is recomputed only when the loop shortened it; otherwise the caller's count is
        // kept.
        a_count = a_count < originalCount ? index - a_start : a_count;
    }

    private void WriteText(WelriTec.Formatting.CharacterFormat a_format, FormatState a_state, RunSource a_run, int a_start, int a_length)
    {
        if (a_length == 0)
        {
            return;
        }
        string text = new string(a_run.Chars(), a_start, a_length);
        if (a_length == 1 && text[0] == '\u0001')
        {
            return;
        }

        int consumed = 0;
        string source = text;
        do
        {
            consumed += this.SplitRun(ref text, a_state);
            this.WriteString(text, a_format);
            text = source.Substring(consumed);
        }
        while (!string.IsNullOrEmpty(text));
    }

    /// <summary>
    /// Writes each BreakChars character through its own WriteText call, and the text between those
    /// characters as separate chunks. For example, text, a break character and more text produce
    /// three calls; text without any break character produces one.
    /// </summary>
    private void WriteString(string a_text, WelriTec.Formatting.CharacterFormat a_format)
    {
        int index = a_text.IndexOfAny(CharSets.BreakChars);
        if (index <= -1)
        {
            m_document.Context2().WriteText(a_text, a_format);
            return;
        }

        int start = 0;
        while (index > -1)
        {
            if (index != start)
            {
                m_document.Context2().WriteText(a_text.Substring(start, index - start), a_format);
            }
            m_document.Context2().WriteText(a_text[index].ToString(), a_format);
            start = index + 1;
            index = a_text.IndexOfAny(CharSets.BreakChars, start);
        }

        if (a_text.Length > start)
        {
            m_document.Context2().WriteText(a_text.Substring(start, a_text.Length - start), a_format);
        }
    }

    /// <summary>
    /// The absolute position is converted to a story position, which is used for the comment,
    /// drawing and field lookups below.
    /// </summary>
    private void WriteSpecialChar(char a_char, int a_position, WelriTec.Formatting.CharacterFormat a_format, FormatState a_state)
    {
        int position = m_document.FileInfo().ToStoryPosition(a_position);
        switch (a_char)
        {
            // The object placeholder is routed by state: Italic reads form-field data, Hidden
            // builds an OLE picture, and anything else builds a picture. a_state.Index serves as
            // the data position or entry index.
            case '\u0001':
                if (a_state.Italic)
                {
                    this.WriteFormField(a_format, a_state.Index);
                }
                else if (a_state.Hidden)
                {
                    this.WriteOlePicture(a_format, a_state.Index);
                }
                else
                {
                    this.WritePicture(a_format, a_state.Index);
                }
                return;
            // Comments are resolved only in the main story; in other stories the character is
            // written literally.
            case '\u0005':
                if (m_contentLevel != ContentLevel.Main)
                {
                    m_document.Context2().WriteChar(a_char, a_format);
                    return;
                }
                this.WriteComment(position, a_format);
                return;
            case '\b':
                this.WriteDrawing(position, a_format);
                return;
            case '\u0013':
                {
                    // A field that is not found is replaced by a default BookmarkPair, so
                    // StartField always receives a value.
                    BookmarkPair field = m_document.Fields().FindField(m_contentLevel, position);
                    if (field == null)
                    {
                        field = new BookmarkPair(19, 0);
                    }
                    m_document.Context2().StartField(a_format, field.Value());
                    return;
                }
            case '\u0014':
                {
                    CustomProperties2 properties = null;
                    // The bookmark entry for the separator is looked up only when both Strike and
                    // Hidden are set; otherwise null is passed.
                    if (a_state.Strike && a_state.Hidden)
                    {
                        properties = m_document.FindBookmarkEntry(a_state.Index);
                    }
                    m_document.Context2().WriteFieldSeparator(a_format, properties);
                    return;
                }
            case '\u0015':
                {
                    // locked and nested stay false when no field is found at this position.
                    bool locked = false;
                    bool nested = false;
                    BookmarkPair field = m_document.Fields().FindField(m_contentLevel, position);
                    if (field != null)
                    {
                        locked = field.IsLocked();
                        nested = field.IsNested();
                    }
                    m_document.Context2().EndField(a_format, nested, locked);
                    return;
                }
            case OpenParen:
                // Key 400 is removed from this character's format clone before the symbol is
                // written. Outside Bold state the symbol is written as plain text through
                // WriteString; in Bold state it goes to WriteSymbol.
                if (a_format.HasKey(400))
                {
                    a_format.Remove(400);
                }
                if (!a_state.Bold)
                {
                    this.WriteString(a_state.Symbol.ToString(), a_format);
                    return;
                }
                m_document.Context2().WriteSymbol(a_state, a_format);
                return;
            case '<':
                {
                    BorderTable table = m_document.CustomXmlTable();
                    // m_customXmlIndex advances for every '<', even when no entry exists, so each
                    // marker consumes the next table entry in order.
                    FieldState entry = table.GetEntry(m_customXmlIndex++);
                    if (entry == null)
                    {
                        return;
                    }
                    CustomXmlNode node = new CustomXmlNode(m_document.Document2(), entry.Target());
                    node.SetUri(entry.Label());
                    node.SetLocalName(entry.Note());
                    node.SetPrefix(entry.Source());
                    foreach (HyperlinkInfo property in entry.Options())
                    {
                        node.GetProperties().Add(property);
                    }
                    m_document.Context2().StartCustomXml(node);
                    // The node is pushed so that the matching '>' can close it.
                    m_customXmlStack.Push(node);
                    return;
                }
            case '>':
                // A '>' with no open node is ignored, so EndCustomXml is never called more times
                // than StartCustomXml.
                if (m_customXmlStack.Count > 0)
                {
                    m_customXmlStack.Pop();
                    m_document.Context2().EndCustomXml();
                }
                return;
            default:
                m_document.Context2().WriteChar(a_char, a_format);
                return;
        }
    }

    /// <summary>
    /// Form-field data is read only when the writer's current field is a text input, checkbox or
    /// drop-down; for any other field type the placeholder writes nothing.
    /// </summary>
    private void WriteFormField(WelriTec.Formatting.CharacterFormat a_format, int a_dataPosition)
    {
        WelriTec.FieldType fieldType = m_document.Context2().GetCurrentFieldType();
        if (fieldType == WelriTec.FieldType.FieldFormTextInput
            || fieldType == WelriTec.FieldType.FieldFormCheckBox
            || fieldType == WelriTec.FieldType.FieldFormDropDown)
        {
            m_document.DataReader().BaseStream.Position = (long)a_dataPosition;
            FormFieldAttributes attributes = ReadFormFieldData(m_document.DataReader());
            m_document.Context2().WriteFormField(attributes, a_format);
        }
    }

    /// <summary>
    /// Remembers the record's start and reads its ShapeRecord2 header. When Identifier equals
    /// ShapeCode, default attributes are returned without further parsing. Otherwise, after
    /// parsing, the stream is moved to start + Identifier, so the reader ends at the same place no
    /// matter how many bytes ReadFormField consumed.
    /// </summary>
    internal static FormFieldAttributes ReadFormFieldData(BinaryReader a_reader)
    {
        FormFieldAttributes attributes = new FormFieldAttributes();
        long position = a_reader.BaseStream.Position;
        ShapeRecord2 record = new ShapeRecord2(a_reader);
        if (record.Identifier == record.ShapeCode)
        {
            return attributes;
        }
        ReadFormField(a_reader, attributes);
        a_reader.BaseStream.Position = position + record.Identifier;
        return attributes;
    }

    /// <summary>
    /// A leading 0xFFFFFFFF marker selects Unicode strings; without it, those four bytes are
    /// rewound and read as the flags word.
    /// </summary>
    private static void ReadFormField(BinaryReader a_reader, FormFieldAttributes a_attributes)
    {
        uint marker = a_reader.ReadUInt32();
        bool isUnicode = marker == uint.MaxValue;
        if (!isUnicode)
        {
            a_reader.BaseStream.Seek(-4L, SeekOrigin.Current);
        }

        int flags = a_reader.ReadUInt16();
        // The flags word packs the fields as follows: bits 0–1 kind, bits 2–6 a 0–31 default
        // value, 7 recalculate, 8 checked, 9 disabled (inverted into Enabled), 10 inverted into
        // AutoSize, 11–13 text type, 14 locked and 15 has items. Example: 0x8102 gives kind 2,
        // default value 0, Checked true and hasItems true.
        WelriTec.Documents.FormFieldType category = (WelriTec.Documents.FormFieldType)(flags & 3);
        a_attributes.Kind = category;
        int defaultValue = (flags & 124) >> 2;
        if (category == WelriTec.Documents.FormFieldType.DropDown && defaultValue != 25)
        {
            a_attributes.Spacing = defaultValue;
        }

        a_attributes.Recalculate = (flags & 128) != 0;
        a_attributes.Checked = (flags & 256) != 0;
        a_attributes.Enabled = (flags & 512) == 0;
        a_attributes.AutoSize = (flags & 1024) == 0;
        a_attributes.TextType = (WelriTec.TextFormFieldType)((flags & 14336) >> 11);
        a_attributes.Locked = (flags & 16384) != 0;
        bool hasItems = (flags & 32768) != 0;
        a_attributes.MaxLength = a_reader.ReadUInt16();
        a_attributes.Width = a_reader.ReadUInt16();
        // The non-Unicode layout has one extra 16-bit word here, which is skipped.
        if (!isUnicode)
        {
            a_reader.ReadUInt16();
        }

        // The strings must be read in stream order: help text, the kind-specific value, then
        // format, name, status text, entry macro and exit macro.
        a_attributes.HelpText = StringCodec.ReadString(a_reader, isUnicode, true);
        switch (category)
        {
            case WelriTec.Documents.FormFieldType.TextInput:
                string text = StringCodec.ReadString(a_reader, isUnicode, true);
                // The default text is always read so that the stream advances, but it is only
                // stored when the default value is not 25.
                if (defaultValue != 25)
                {
                    a_attributes.DefaultText = text;
                }
                break;
            case WelriTec.Documents.FormFieldType.CheckBox:
                a_attributes.Required = a_reader.ReadUInt16() != 0;
                // When the default value is 25, Visible copies the value just read; otherwise it
                // is true for any non-zero default value.
                if (defaultValue == 25)
                {
                    a_attributes.Visible = a_attributes.Required;
                }
                else
                {
                    a_attributes.Visible = defaultValue != 0;
                }
                break;
            case WelriTec.Documents.FormFieldType.DropDown:
                a_attributes.ResultIndex = a_reader.ReadUInt16();
                break;
            default:
                // Any kind value outside the three handled kinds throws, stopping the parse of
                // this record.
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 4));
        }

        a_attributes.Format = StringCodec.ReadString(a_reader, isUnicode, true);
        a_attributes.Name = StringCodec.ReadString(a_reader, isUnicode, true);
        a_attributes.StatusText = StringCodec.ReadString(a_reader, isUnicode, true);
        a_attributes.EntryMacro = StringCodec.ReadString(a_reader, isUnicode, true);
        a_attributes.ExitMacro = StringCodec.ReadString(a_reader, isUnicode, true);

        // Drop-down items are read only for a DropDown kind with bit 15 set.
        if (category != WelriTec.Documents.FormFieldType.DropDown || !hasItems)
        {
            return;
        }

        a_reader.ReadInt16();
        int itemCount;
        // Unicode data stores the item count as a 32-bit value. ANSI data stores a 16-bit count
        // followed by three more words and two bytes per item, which are skipped with the skip
        // clamped to the bytes left in the stream.
        if (isUnicode)
        {
            itemCount = a_reader.ReadInt32();
        }
        else
        {
            itemCount = a_reader.ReadInt16();
            a_reader.ReadInt16();
            a_reader.ReadInt16();
            a_reader.ReadInt16();
            a_reader.ReadBytes(ClampToRemaining(a_reader, itemCount * 2));
        }

        // For counts above 25 no items are read, and DropDownItems stays empty.
        if (itemCount > 25)
        {
            return;
        }
        for (int i = 0; i < itemCount; i++)
        {
            a_attributes.DropDownItems.Add(StringCodec.ReadString(a_reader, isUnicode, false));
        }
    }

    /// <summary>
    /// Returns 0 for a non-positive count or an exhausted stream, and otherwise the smaller of the
    /// count and the bytes left; for example, 300 requested with 100 left returns 100.
    /// </summary>
    private static int ClampToRemaining(BinaryReader a_reader, int a_count)
    {
        long available = a_reader.BaseStream.Length - a_reader.BaseStream.Position;
        if (a_count <= 0 || available <= 0)
        {
            return 0;
        }
        return a_count > available ? (int)available : a_count;
    }

    /// <summary>
    /// Builds an inline OLE object shape from the bookmark entry at a_index; if there is no entry,
    /// nothing is written.
    /// </summary>
    private void WriteOlePicture(WelriTec.Formatting.CharacterFormat a_format, int a_index)
    {
        CustomProperties2 properties = m_document.FindBookmarkEntry(a_index);
        if (properties == null)
        {
            return;
        }

        global::ShapeObject shape = new global::ShapeObject((WelriTec.Interface.IDocument)m_document.Document2());
        shape.SetShapeType(WelriTec.Fields.Shape.ShapeType.OleObject);
        shape.CharacterFormat.CopyFrom(a_format);
        shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;

        MemoryStream imageStream = properties.GetImageStream();
        // The image stream starts with an 8-byte header whose words at offsets 2 and 4 hold width
        // and height; the remaining bytes form the image. Both dimensions are scaled by 1963/2540,
        // so a width of 2540 becomes 1963. Streams shorter than 8 bytes produce no image.
        if (imageStream != null && imageStream.Length >= 8L)
        {
            byte[] imageBytes = new byte[(int)(imageStream.Length - 8L)];
            imageStream.Position = 0L;
            BinaryReader imageReader = new BinaryReader(imageStream);
            imageReader.ReadUInt16();
            int width = imageReader.ReadUInt16();
            int height = imageReader.ReadUInt16();
            imageReader.ReadUInt16();
            imageStream.Read(imageBytes, 0, imageBytes.Length);
            shape.ImageData.LoadImage(ImageIo.WriteImageBytes(imageBytes, ImageData2.Create((int)(width / 2540d * 1963d), (int)(height / 2540d * 1963d), 1963d, 1963d)));
            shape.SetAttribute(4102, shape.ImageData.ImageBytes);
        }

        MemoryStream headerStream = properties.GetHeaderStream();
        if (headerStream != null)
        {
            BinaryReader headerReader = new BinaryReader(headerStream);
            // In the header stream, width and height are 32-bit values at offsets 20 and 24, and
            // the X and Y scales at 44 and 48. Each scale is in thousandths, so a scale of 500
            // halves the size in points.
            headerStream.Position = 12L;
            headerReader.ReadUInt16();
            headerReader.ReadUInt16();
            headerReader.ReadUInt16();
            headerReader.ReadUInt16();
            int width = headerReader.ReadInt32();
            int height = headerReader.ReadInt32();
            headerStream.Position = 44L;
            int scaleX = headerReader.ReadInt32();
            int scaleY = headerReader.ReadInt32();
            headerReader.ReadInt32();
            headerReader.ReadInt32();
            headerReader.ReadInt32();
            headerReader.ReadInt32();
            shape.SetWidthValue(UnitConverter2.ToPoints(width) * scaleX / 1000d);
            shape.SetHeightValue(UnitConverter2.ToPoints(height) * scaleY / 1000d);
        }

        m_document.Context2().WriteShape(shape);
    }

    /// <summary>
    /// Reads the shape record at a_dataPosition and continues only when ShapeCode is 68. Metafile
    /// records become inline image shapes from the bytes after the header. Shape records point to
    /// an embedded shape at Identifier - ShapeCode. ShapeFile records first read an ANSI file name
    /// and subtract its length plus one from that value. All other kinds write nothing.
    /// </summary>
    private void WritePicture(WelriTec.Formatting.CharacterFormat a_format, int a_dataPosition)
    {
        m_document.DataReader().BaseStream.Position = (long)a_dataPosition;
        ShapeRecord2 record = new ShapeRecord2(m_document.DataReader());
        if (record.ShapeCode != 68)
        {
            return;
        }

        ShapeKind4 kind = record.WrapType;
        if (kind == ShapeKind4.Metafile)
        {
            // The image size is clamped to the bytes left in the data stream, and an empty result
            // still writes a shape, just without image data.
            int size = ClampToRemaining(m_document.DataReader(), record.Identifier - record.ShapeCode);
            byte[] imageBytes = m_document.DataReader().ReadBytes(size);
            global::ShapeObject shape = new global::ShapeObject((WelriTec.Interface.IDocument)m_document.Document2(), WelriTec.Fields.Shape.ShapeType.Image);
            shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
            if (imageBytes.Length > 0)
            {
                shape.ImageData.LoadImage(imageBytes);
                shape.SetAttribute(4102, shape.ImageData.ImageBytes);
            }
            shape.CharacterFormat.CopyFrom(a_format);
            record.ApplyToShape(shape);
            m_document.Context2().WriteShape(shape);
            return;
        }

        switch (kind)
        {
            case ShapeKind4.Shape:
                this.WriteEmbeddedShape(record, a_format, record.Identifier - record.ShapeCode);
                return;
            case ShapeKind4.Reserved:
                return;
            case ShapeKind4.ShapeFile:
                string fileName = StringCodec.ReadString(m_document.DataReader(), false, false);
                int size = record.Identifier - record.ShapeCode - fileName.Length - 1;
                this.WriteEmbeddedShape(record, a_format, size);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Writes nothing when the document has no shape for the offset, when an image shape has no
    /// data and its record's geometry is Missing or None, or when the record has no extent.
    /// Otherwise the character format is merged in rather than copied, and the record's settings
    /// are applied before output.
    /// </summary>
    private void WriteEmbeddedShape(ShapeRecord2 a_record, WelriTec.Formatting.CharacterFormat a_format, int a_shapeOffset)
    {
        global::ShapeObject shape = m_document.GetShapeObject(a_shapeOffset);
        if (shape == null)
        {
            return;
        }
        if (IsMissingImage(shape, a_record))
        {
            return;
        }
        if (!a_record.HasExtent)
        {
            return;
        }

        shape.CharacterFormat.MergeFrom(a_format);
        a_record.ApplyToShape(shape);
        this.UpdatePictureBullet(shape);
        m_document.Context2().WriteShape(shape);
    }

    /// <summary>
    /// While the document is loading, the shape is flagged as a picture bullet; otherwise any
    /// existing flag is cleared.
    /// </summary>
    private void UpdatePictureBullet(WelriTec.Fields.Shape.ShapeBase a_shape)
    {
        if (m_document.IsLoading())
        {
            a_shape.IsPictureBullet = true;
            return;
        }
        if (a_shape.IsPictureBullet)
        {
            a_shape.IsPictureBullet = false;
        }
    }

    /// <summary>
    /// Only image shapes without image data can count as missing, and only when the record's
    /// geometry type is Missing or None.
    /// </summary>
    private static bool IsMissingImage(global::ShapeObject a_shape, ShapeRecord2 a_record)
    {
        if (!a_shape.IsImage)
        {
            return false;
        }
        if (a_shape.ImageData.HasImage)
        {
            return false;
        }
        return a_record.GeometryType == PictureKind.Missing || a_record.GeometryType == PictureKind.None;
    }

    /// <summary>
    /// Finds the shape container at the story position in this level's shape set and adds the shape
    /// by container index at the matching shape level. Apply receives true when the file version is
    /// above 193. Groups skip the picture-bullet update. After the shape is written, its text box
    /// content follows.
    /// </summary>
    private void WriteDrawing(int a_position, WelriTec.Formatting.CharacterFormat a_format)
    {
        ShapeBaseSet shapes = m_document.ShapeSet(m_contentLevel);
        ShapeContainer container = shapes.FindContainer(a_position);
        if (container == null)
        {
            return;
        }

        WelriTec.Fields.Shape.ShapeBase shape = m_document.AddShape(container.ShapeIndex, StringCodec.ToShapeLevel(m_contentLevel));
        if (shape == null)
        {
            return;
        }

        bool isNewFormat = m_document.FileInfo().Version > 193;
        container.Apply(shape, isNewFormat);
        shape.CharacterFormat.CopyFrom(a_format);
        if (!shape.IsGroup)
        {
            this.UpdatePictureBullet(shape);
        }
        m_document.Context2().WriteShape(shape);
        this.WriteShapeText(shape);
    }

    private void WriteShapeText(WelriTec.Fields.Shape.ShapeBase a_shape)
    {
        // For a group, the text of every child is written in order, recursing into nested groups.
        if (a_shape.IsGroup)
        {
            WelriTec.Fields.ShapeGroup group = (WelriTec.Fields.ShapeGroup)a_shape;
            for (int i = 0; i < group.ChildObjects.Count; i++)
            {
                this.WriteShapeText(group.ChildObjects[i] as WelriTec.Fields.Shape.ShapeBase);
            }
            return;
        }

        ShapeBaseSet shapes = m_document.ShapeSet(m_contentLevel);
        OwnedRange content = shapes.FindTextRange(a_shape.Id);
        // Shapes with no text range, or an empty one, get no text box.
        if (content == null || content.Length <= 0)
        {
            return;
        }

        global::ShapeObject shape = (global::ShapeObject)a_shape;
        // Every shape with text except an OLE object is marked as a text box; an OLE object inside
        // a group gets no text box output at all.
        if (shape.ShapeType != WelriTec.Fields.Shape.ShapeType.OleObject)
        {
            shape.IsTextbox = true;
        }
        if (shape.Owner is WelriTec.Fields.ShapeGroup && shape.ShapeType == WelriTec.Fields.Shape.ShapeType.OleObject)
        {
            return;
        }

        m_document.Context2().StartTextBox(shape);
        // The text is read by a nested converter at the text-box level derived from this story's
        // level, bracketed by StartTextBox and EndTextBox.
        DocumentConverter tempReader = new DocumentConverter(m_document, StringCodec.ToTextBoxLevel(m_contentLevel));
        tempReader.ReadText(content.Start, content.Length);
        m_document.Context2().EndTextBox(shape);
    }

    /// <summary>
    /// Only the main story has note references. Footnotes are searched first and endnotes second.
    /// a_noteType is Footnote when the note is found among the footnotes or when the story is not
    /// main; otherwise it is Endnote, even when nothing was found and the result is null.
    /// </summary>
    private AnchoredBox GetNote(int a_position, out WelriTec.FootnoteType a_noteType)
    {
        AnchoredBox note = null;
        a_noteType = WelriTec.FootnoteType.Footnote;
        if (m_contentLevel != ContentLevel.Main)
        {
            return note;
        }

        int position = m_document.FileInfo().ToStoryPosition(a_position);
        note = m_document.Footnotes().FindNote(position);
        if (note != null)
        {
            return note;
        }

        a_noteType = WelriTec.FootnoteType.Endnote;
        note = m_document.Endnotes().FindNote(position);
        return note;
    }

    private bool WriteNote(AnchoredBox a_note, WelriTec.FootnoteType a_noteType, RunSource a_run, int a_start, int a_end, FormatState a_state, WelriTec.Formatting.CharacterFormat a_format)
    {
        a_note.IsAnchored = a_run.Chars()[a_start] == '\u0002';
        if (a_note.IsAnchored && !a_state.Bold)
        {
            return false;
        }

        string mark = null;
        if (!a_note.IsAnchored)
        {
            // A custom mark is the slice text from the reference to the slice end. In Bold state
            // with a non-zero symbol and a matching mark string, it is replaced by the restored
            // symbol character, and the symbol font is used when one is set.
            mark = new string(a_run.Chars(), a_start, a_end - a_start);
            if (a_state.Bold && a_state.Symbol != 0 && mark == WelriTec.BookmarkStart.b("", 12))
            {
                if (a_state.SymbolFont != null)
                {
                    a_format.FontName = a_state.SymbolFont;
                }
                char[] chars = new char[1];
                chars[0] = PrivateUseEscaper.RestoreChar(a_state.Symbol);
                mark = new string(chars);
            }
        }

        m_document.Context2().StartFootnote(a_noteType, a_note.IsAnchored, mark, a_format);
        // The note's own story is read by a nested converter at the content level for its note
        // type; returning true tells WriteRun to skip the rest of the slice.
        DocumentConverter tempReader = new DocumentConverter(m_document, NoteCollection.GetContentLevel(a_noteType));
        tempReader.ReadText(a_note.Start, a_note.Length);
        m_document.Context2().EndFootnote();
        return true;
    }

    private void WriteComment(int a_position, WelriTec.Formatting.CharacterFormat a_format)
    {
        TableStore annotations = m_document.Annotations();
        // A position with no comment reference writes nothing.
        int index = annotations.References().IndexOf(a_position);
        if (index < 0)
        {
            return;
        }

        FieldEntry entry = annotations.References().GetEntry(index);
        string author = annotations.GetAuthor(entry.AuthorIndex);
        m_document.Context2().StartComment(entry.Tag, entry.Initials, author, entry.Reference, a_format);
        DocumentConverter tempReader = new DocumentConverter(m_document, ContentLevel.Annotation);
        // The comment text runs from text-range boundary index up to boundary index + 1 and is
        // read at Annotation level between StartComment and EndComment.
        int start = annotations.TextRanges().GetPosition(index);
        int end = annotations.TextRanges().GetPosition(index + 1);
        tempReader.ReadText(start, end - start);
        m_document.Context2().EndComment();
    }

    #endregion
}
