/*
 * Writes the text ranges of paragraphs through a context-owned content writer, with the route
 * chosen by the export mode from context.zte(). ProcessParagraph is the entry point. It drops some
 * texts, then either hands a range to the exporter or splits its text with a static regex and
 * writes a piece for each matched group. In legacy modes, field-code text is cloned into a copied
 * section and paragraph, and each clone goes through WriteParagraph. WriteParagraph places text
 * between WriteBookmarkPair and AppendBookmarkEnd and writes simple-field pieces via
 * WriteSimpleFieldMatches. All output goes through the one shared context.
 */
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class BookmarkWriter2
{
    #region Fields
    #region Constants
    private const int StateBeginning = 1;

    private const int StateExecutable = 2;

    private const int StateInBetween = 3;

    private const int StateText = 4;

    private const int TextStateBeginning = 1;

    private const int TextStateExecutable = 2;

    private const int TextStateNEInBetween = 3;

    private const int TextStateText = 5;
    #endregion

    /// <summary>
    /// This context is shared with the exporter and field helper built in the constructor, and
    /// every write here goes through its zta() writer.
    /// </summary>
    private readonly DocumentContext3 context;

    private readonly DocumentExporter exporter;

    private readonly FieldHelper fieldHelper;

    #region Statics
    /// <summary>
    /// Both regexes are static and built once in the static constructor. Each match's numbered
    /// groups decide what gets written.
    /// </summary>
    private static readonly Regex executableRegex;

    private static readonly Regex executableRegexForSimpleField;
    #endregion
    #endregion

    #region Constructors
    static BookmarkWriter2()
    {
        // The pattern is eleven concatenated pieces. The keys uvx, uvw and uvy appear once each
        // between separators and again together. Callers read groups 1 to 4 of each match.
        executableRegex = new Regex(
            string.Concat(new string[]
            {
                BookmarkStart.b("", 0),
                FieldKeys.uvx,
                BookmarkStart.b("", 0),
                FieldKeys.uvw,
                BookmarkStart.b("", 0),
                FieldKeys.uvy,
                BookmarkStart.b("", 0),
                FieldKeys.uvx,
                FieldKeys.uvw,
                FieldKeys.uvy,
                BookmarkStart.b("", 0)
            }),
            RegexOptions.Compiled | RegexOptions.Singleline);
        // This has the same shape as executableRegex but uses uvg, uvd and uvi.
        // WriteSimpleFieldMatches reads groups 1, 2, 3 and 5.
        executableRegexForSimpleField = new Regex(
            string.Concat(new string[]
            {
                BookmarkStart.b("", 0),
                FieldKeys.uvg,
                BookmarkStart.b("", 0),
                FieldKeys.uvd,
                BookmarkStart.b("", 0),
                FieldKeys.uvi,
                BookmarkStart.b("", 0),
                FieldKeys.uvg,
                FieldKeys.uvi,
                FieldKeys.uvd,
                BookmarkStart.b("", 0)
            }),
            RegexOptions.Compiled | RegexOptions.Singleline);
    }

    internal BookmarkWriter2(DocumentContext3 context)
    {
        this.context = context;
        // The exporter and fieldHelper are built over the same context, so all three objects work
        // on shared state.
        exporter = new DocumentExporter(this.context);
        fieldHelper = new FieldHelper(this.context);
    }
    #endregion

    #region Methods
    internal void WriteParagraph(ParagraphBase paragraphBase)
    {
        // Nothing is written at all while context.ztn() is true.
        if (context.ztn())
        {
            return;
        }
        // The same test guards both the opening pair and the closing AppendBookmarkEnd. For a text
        // range that reaches both, the writes come as a start and end around its text.
        bool inField = FieldHelper.nqi(paragraphBase.OwnerParagraph);
        if (!inField && (!context.zuu() || !context.zut()))
        {
            WriteBookmarkPair();
        }
        // A range flagged SkipDocxItem stops here, after the opening pair may already be written
        // but before any text.
        if ((paragraphBase as TextRange).SkipDocxItem)
        {
            return;
        }
        if (paragraphBase is TextRange)
        {
            // Control characters are replaced before regex matching, so the pattern sees the
            // substituted characters.
            string text = ReplaceControlChars(((TextRange)paragraphBase).Text);
            WriteSimpleFieldMatches(text);
            if (!inField && (!context.zuu() || !context.zut()))
            {
                AppendBookmarkEnd();
            }
            // This is called with false after each text range has been written.
            context.__n6b86b273ff34fce19d6b804e(false);
        }
    }

    /// <summary>
    /// Writes the start marker, then the same marker again with the number from
    /// exporter.NextEndnoteNumber().
    /// </summary>
    internal void WriteBookmarkPair()
    {
        ContentWriter2 writer = context.zta();
        writer.wuf(BookmarkStart.b("", 13));
        writer.wuf(BookmarkStart.b("", 13), exporter.NextEndnoteNumber());
    }

    internal void AppendBookmarkEnd()
    {
        context.zta().wug(BookmarkStart.b("", 11));
    }

    /// <summary>
    /// Always returns WriteResult.None. All of the work is in the writes it triggers.
    /// </summary>
    internal WriteResult ProcessParagraph(ParagraphBase paragraphBase)
    {
        string text = ((TextRange)paragraphBase).Text;
        if (text == FieldKeys.uvm || text == FieldKeys.uvl)
        {
            return WriteResult.None;
        }
        Paragraph paragraph = paragraphBase.hd();
        if (paragraph == null)
        {
            return WriteResult.None;
        }
        // Field code means any of the three keys that executableRegex is built from. This flag
        // decides between match-based writing and whole-range writing.
        bool hasFieldCode = text.IndexOf(FieldKeys.uvx) != -1
            || text.IndexOf(FieldKeys.uvw) != -1
            || text.IndexOf(FieldKeys.uvy) != -1;
        if (IsSkippedText(text, hasFieldCode))
        {
            return WriteResult.None;
        }
        switch (context.zte())
        {
            case ExportMode.Standard:
            case ExportMode.StandardTemplate:
                // In standard modes, the range is skipped in any of three cases: ztn() is set and
                // there is no field code, the paragraph is inside a field, or both zuu() and zut()
                // hold.
                if (context.ztn() && !hasFieldCode)
                {
                    break;
                }
                if (FieldHelper.nqi(paragraph))
                {
                    break;
                }
                if (context.zuu() && context.zut())
                {
                    break;
                }
                if (hasFieldCode)
                {
                    WriteFieldMatches(paragraphBase);
                }
                else
                {
                    exporter.WriteParagraphBase(paragraphBase);
                }
                break;
            // Legacy modes do no pre-checks here. WriteParagraph makes its own ztn() and in-field
            // checks.
            case ExportMode.Legacy:
            case ExportMode.LegacyTemplate:
                if (hasFieldCode)
                {
                    WriteFieldCodeCopies(paragraphBase);
                }
                else
                {
                    WriteParagraph(paragraphBase);
                }
                break;
        }
        return WriteResult.None;
    }

    /// <summary>
    /// For each match, a non-empty group 2, 1 or 3 triggers a paragraph write with flags
    /// (false,true), (true,false) or (false,false), in that order, unless the match sits at a range
    /// edge. For example, a match with only groups 1 and 3 set writes (true,false) and then
    /// (false,false). A non-empty group 4 rewrites the whole range unless ztn() is set.
    /// </summary>
    private void WriteFieldMatches(ParagraphBase paragraphBase)
    {
        if (!(paragraphBase is TextRange))
        {
            return;
        }
        Paragraph paragraph = paragraphBase.hd();
        MatchCollection matches = executableRegex.Matches(((TextRange)paragraphBase).Text);
        foreach (Match match in matches)
        {
            bool hasFieldMark = Utilities.IsNonEmptyString(match.Groups[2].Value)
                || Utilities.IsNonEmptyString(match.Groups[1].Value)
                || Utilities.IsNonEmptyString(match.Groups[3].Value);
            if (hasFieldMark && !IsAtRangeEdge(paragraphBase, match.Index))
            {
                if (Utilities.IsNonEmptyString(match.Groups[2].Value))
                {
                    exporter.WriteParagraphWithFlags(paragraph, false, true);
                }
                if (Utilities.IsNonEmptyString(match.Groups[1].Value))
                {
                    exporter.WriteParagraphWithFlags(paragraph, true, false);
                }
                if (Utilities.IsNonEmptyString(match.Groups[3].Value))
                {
                    exporter.WriteParagraphWithFlags(paragraph, false, false);
                }
            }
            if (Utilities.IsNonEmptyString(match.Groups[4].Value) && !context.ztn())
            {
                exporter.WriteParagraphBase(paragraphBase);
            }
        }
    }

    private void WriteFieldCodeCopies(ParagraphBase paragraphBase)
    {
        Paragraph paragraph = paragraphBase.hd();
        // The section and paragraph are cloned before the type check. Each clone of the range is
        // attached to paragraphCopy before WriteParagraph, which reads OwnerParagraph.
        Section sectionCopy = paragraph.adpb().Clone();
        Paragraph paragraphCopy = (Paragraph)paragraph.Clone();
        sectionCopy.Body.Paragraphs.Add(paragraphCopy);
        if (!(paragraphBase is TextRange))
        {
            return;
        }
        MatchCollection matches = executableRegex.Matches(((TextRange)paragraphBase).Text);
        foreach (Match match in matches)
        {
            string currentFieldExecutableCode = match.Groups[4].Value;
            bool hasFieldMark = Utilities.IsNonEmptyString(match.Groups[2].Value)
                || Utilities.IsNonEmptyString(match.Groups[1].Value)
                || Utilities.IsNonEmptyString(match.Groups[3].Value);
            if (hasFieldMark && !IsAtRangeEdge(paragraphBase, match.Index))
            {
                fieldHelper.nqy(paragraph);
            }
            if (Utilities.IsNonEmptyString(currentFieldExecutableCode))
            {
                // The clone keeps the original's properties but takes only this match's group 4
                // text.
                ParagraphBase siblingParent = (ParagraphBase)paragraphBase.Clone();
                paragraphCopy.ChildObjects.Add(siblingParent);
                if (siblingParent is TextRange)
                {
                    ((TextRange)siblingParent).Text = currentFieldExecutableCode;
                }
                WriteParagraph(siblingParent);
            }
        }
    }

    /// <summary>
    /// A match counts as at an edge in three cases: it starts the first sibling, the next sibling
    /// is a FieldMark (at any index), or it sits on the last character with no next sibling. For
    /// text "abc" with no next sibling, index 2 returns true and index 1 returns false.
    /// </summary>
    private bool IsAtRangeEdge(ParagraphBase paragraphBase, int index)
    {
        if (!(paragraphBase is TextRange))
        {
            return false;
        }
        string text = ((TextRange)paragraphBase).Text;
        if (index == 0 && paragraphBase.PreviousSibling == null)
        {
            return true;
        }
        if (paragraphBase.NextSibling is FieldMark)
        {
            return true;
        }
        if (index != text.Length - 1)
        {
            return false;
        }
        return paragraphBase.NextSibling == null;
    }

    /// <summary>
    /// Per match, the write order is: group 5 as raw text, then braces counted by group 3's length,
    /// then the open brace for group 1, then a fixed marker for group 2.
    /// </summary>
    private void WriteSimpleFieldMatches(string text)
    {
        ContentWriter2 writer = context.zta();
        MatchCollection matches = executableRegexForSimpleField.Matches(text);
        foreach (Match match in matches)
        {
            string currentFieldResultCode = match.Groups[5].Value;
            if (Utilities.IsNonEmptyString(currentFieldResultCode))
            {
                writer.jip(currentFieldResultCode);
            }
            string closingMarks = match.Groups[3].Value;
            if (Utilities.IsNonEmptyString(closingMarks))
            {
                // Each character in group 3 counts as one brace. For example, "xx" gives a count
                // of 2.
                WriteFieldBraces(closingMarks.Length);
            }
            if (Utilities.IsNonEmptyString(match.Groups[1].Value))
            {
                WriteFieldOpenBrace();
            }
            if (Utilities.IsNonEmptyString(match.Groups[2].Value))
            {
                writer.jin(BookmarkStart.b("", 4));
            }
        }
    }

    private void WriteFieldOpenBrace()
    {
        context.zta().jin(BookmarkStart.b("", 19));
    }

    /// <summary>
    /// A count of zero or less writes nothing. A count of 1 writes the string unchanged, and larger
    /// counts are formatted into it with string.Format.
    /// </summary>
    private void WriteFieldBraces(int count)
    {
        if (count <= 0)
        {
            return;
        }
        if (count == 1)
        {
            context.zta().jin(BookmarkStart.b("", 2));
        }
        else
        {
            context.zta().jin(string.Format(BookmarkStart.b("", 2), count));
        }
    }

    /// <summary>
    /// Null passes through unchanged. U+001E becomes the non-breaking hyphen U+2011, and U+001F
    /// becomes the soft hyphen U+00AD.
    /// </summary>
    internal static string ReplaceControlChars(string text)
    {
        if (text != null)
        {
            text = text.Replace('\u001E', '\u2011');
            text = text.Replace('\u001F', '\u00AD');
        }
        return text;
    }

    /// <summary>
    /// Text is kept if any of these holds: jis gives a non-empty result, it has field code, or it
    /// contains uvd or uvg. Only text that fails every test is skipped.
    /// </summary>
    private bool IsSkippedText(string text, bool hasFieldCode)
    {
        if (Utilities.IsNonEmptyString(context.zta().jis(text)))
        {
            return false;
        }
        if (hasFieldCode)
        {
            return false;
        }
        if (text.IndexOf(FieldKeys.uvd) != -1)
        {
            return false;
        }
        return text.IndexOf(FieldKeys.uvg) == -1;
    }
    #endregion
}
