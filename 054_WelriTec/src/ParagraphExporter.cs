/*
 * Writes a document's text runs into OpenDocument output as a visitor callback. VisitParagraph
 * skips runs equal to two fixed markers, then checks the writing stage the shared context reports.
 * In the automatic-styles stages it emits style entries through OpenDocumentContentWriter; in the
 * body and master-page stages it writes the text itself. Runs holding break markers are cut with
 * BreakRegex, and each segment gets its own style entries or its own cloned run. Plain text passes
 * through NormalizeSoftHyphens and SpecialCharRegex before it reaches the element writer taken
 * from the context.
 */
using System;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;

internal class ParagraphExporter
{
    #region Constructors

    /// <summary>
    /// Both writers are built from the same context, so all three objects work against one context
    /// object.
    /// </summary>
    internal ParagraphExporter(spr᜔ context)
    {
        this.context = context;
        this.contentWriter = new OpenDocumentContentWriter(this.context);
        this.listItemWriter = new ListItemWriter(this.context);
    }

    #endregion
    
    #region Visitor

    /// <summary>
    /// Does nothing when context.jfn() is true. The opening and closing calls around the text are
    /// left out for list-item paragraphs (ListItemWriter.ᜀ on the owner) and when jft() and jfs()
    /// both hold; context.ᜆ(false) runs once the text is written.
    /// </summary>
    internal void WriteParagraph(ParagraphBase item)
    {
        if (context.jfn())
        {
            return;
        }

        bool flag = ListItemWriter.ᜀ(item.OwnerParagraph);
        if (!flag && (!context.jft() || !context.jfs()))
        {
            WriteBookmarkPair();
        }

        TextRange textRange = item as TextRange;
        if (textRange.SkipDocxItem)
        {
            return;
        }

        if (textRange != null)
        {
            // Hyphen markers are converted before the text is split on special characters, so the
            // regex sees the final characters.
            string text = ParagraphExporter.NormalizeSoftHyphens(textRange.Text);
            this.WriteText(text);
        }

        // This is the same test as the opening call, so the close is made exactly when
        // WriteBookmarkPair ran and the method reached this point.
        if (!flag && (!context.jft() || !context.jfs()))
        {
            WriteBookmarkClose();
        }

        context.ᜆ(false);
    }

    /// <summary>
    /// Makes an opening call, then a call that carries the next page style id from contentWriter;
    /// WriteBookmarkClose makes the matching closing call.
    /// </summary>
    internal void WriteBookmarkPair()
    {
        ElementWriter writeContext = context.jfc();
        writeContext.ᜀ("");
        writeContext.ᜁ("", contentWriter.NextPageStyleId());
    }

    internal void WriteBookmarkClose()
    {
        context.jfc().ᜁ("");
    }

    /// <summary>
    /// Always returns Continue, so this step never stops the traversal. Runs with no paragraph from
    /// ᝌ(), and runs that ShouldSkipText rejects, are passed over; writing stages not listed in the
    /// switch write nothing.
    /// </summary>
    internal VisitorAction VisitParagraph(ParagraphBase item)
    {
        var text = ((TextRange)item).Text;

        if (text == TextConstants.hvm)
        {
            return VisitorAction.Continue;
        }

        if (text == TextConstants.hvl)
        {
            return VisitorAction.Continue;
        }

        Paragraph paragraph = item.ᝌ();
        if (paragraph == null)
        {
            return VisitorAction.Continue;
        }

        // A run counts as broken if it holds any of the three markers BreakRegex splits on.
        bool hasBreak = text.IndexOf(TextConstants.ᝅ) != -1
                        || text.IndexOf(TextConstants.ᝄ) != -1
                        || text.IndexOf(TextConstants.ᝆ) != -1;

        if (this.ShouldSkipText(text, hasBreak))
        {
            return VisitorAction.Continue;
        }

        switch (context.jfe())
        {
            // Nothing is written here when jfn() is set and the run has no break, for list-item
            // paragraphs, or when jft() and jfs() both hold.
            case OpenDocumentWritingStage.ContentAutomaticStyles:
            case OpenDocumentWritingStage.StylesAutomaticStyles:
                if (context.jfn() && !hasBreak)
                {
                    break;
                }

                if (ListItemWriter.ᜀ(paragraph))
                {
                    break;
                }

                if (context.jft() && context.jfs())
                {
                    break;
                }

                if (hasBreak)
                {
                    this.WriteBreakStyles(item);
                }
                else
                {
                    contentWriter.WriteParagraphRun(item);
                }
                break;

            // A broken run is cut into segments and each is written as its own run.
            case OpenDocumentWritingStage.ContentBody:
            case OpenDocumentWritingStage.StylesMasterPage:
                if (hasBreak)
                {
                    this.WriteSplitParagraph(item);
                }
                else
                {
                    this.WriteParagraph(item);
                }
                break;
        }

        return VisitorAction.Continue;
    }

    /// <summary>
    /// Emits style entries in the order the text is cut. For each match, a break away from the
    /// run's edges writes a paragraph entry whose flag pair depends on which break group matched; a
    /// non-empty segment then writes a run entry unless jfn() is set.
    /// </summary>
    private void WriteBreakStyles(ParagraphBase item)
    {
        if (!(item is TextRange))
        {
            return;
        }

        Paragraph paragraph = item.ᝌ();

        foreach (Match match in ParagraphExporter.BreakRegex.Matches(((TextRange)item).Text))
        {
            bool isBreak = CommonHelper.IsNotNullOrEmpty(match.Groups[BreakGroup2].Value)
                           || CommonHelper.IsNotNullOrEmpty(match.Groups[BreakGroup1].Value)
                           || CommonHelper.IsNotNullOrEmpty(match.Groups[BreakGroup3].Value);

            if (isBreak && !this.IsBoundaryBreak(item, match.Index))
            {
                if (CommonHelper.IsNotNullOrEmpty(match.Groups[BreakGroup2].Value))
                {
                    contentWriter.WriteParagraphWithFlags(paragraph, false, true);
                }

                if (CommonHelper.IsNotNullOrEmpty(match.Groups[BreakGroup1].Value))
                {
                    contentWriter.WriteParagraphWithFlags(paragraph, true, false);
                }

                if (CommonHelper.IsNotNullOrEmpty(match.Groups[BreakGroup3].Value))
                {
                    contentWriter.WriteParagraphWithFlags(paragraph, false, false);
                }
            }

            if (CommonHelper.IsNotNullOrEmpty(match.Groups[SegmentGroup].Value) && !context.jfn())
            {
                contentWriter.WriteParagraphRun(item);
            }
        }
    }

    /// <summary>
    /// Clones the paragraph's section (from ᝎ()) and the paragraph, and adds the copy to the cloned
    /// section's body. For each match, a break away from the run's edges calls listItemWriter.ᜎ,
    /// and each non-empty segment is written as a clone of the run carrying only that segment's
    /// text.
    /// </summary>
    private void WriteSplitParagraph(ParagraphBase item)
    {
        Paragraph paragraph = item.ᝌ();
        Section section = paragraph.ᝎ().Clone();
        Paragraph paragraphCopy = (Paragraph)paragraph.Clone();
        section.Body.Paragraphs.Add(paragraphCopy);

        if (!(item is TextRange))
        {
            return;
        }

        foreach (Match match in ParagraphExporter.BreakRegex.Matches(((TextRange)item).Text))
        {
            string text = match.Groups[SegmentGroup].Value;

            bool isBreak = CommonHelper.IsNotNullOrEmpty(match.Groups[BreakGroup2].Value)
                           || CommonHelper.IsNotNullOrEmpty(match.Groups[BreakGroup1].Value)
                           || CommonHelper.IsNotNullOrEmpty(match.Groups[BreakGroup3].Value);

            if (isBreak && !this.IsBoundaryBreak(item, match.Index))
            {
                this.listItemWriter.ᜎ(paragraph);
            }

            if (CommonHelper.IsNotNullOrEmpty(text))
            {
                // The clone is added to paragraphCopy, not to the original paragraph, before it is
                // written.
                ParagraphBase paragraphBase = (ParagraphBase)item.Clone();
                paragraphCopy.ChildObjects.Add(paragraphBase);
                if (paragraphBase is TextRange)
                {
                    ((TextRange)paragraphBase).Text = text;
                }

                this.WriteParagraph(paragraphBase);
            }
        }
    }

    /// <summary>
    /// Returns true in three cases: the match is at index 0 and there is no previous sibling; the
    /// next sibling is a FieldMark, at any index; or the match is on the last character and there
    /// is no next sibling. For example, in a five-character run with no next sibling, index 4 is a
    /// boundary and index 2 is not. Items that are not TextRange never are.
    /// </summary>
    private bool IsBoundaryBreak(ParagraphBase item, int index)
    {
        if (!(item is TextRange))
        {
            return false;
        }

        string text = ((TextRange)item).Text;

        if (index == 0 && item.PreviousSibling == null)
        {
            return true;
        }

        if (item.NextSibling is FieldMark)
        {
            return true;
        }

        return index == text.Length - 1 && item.NextSibling == null;
    }

    /// <summary>
    /// Walks the SpecialCharRegex matches. A TextGroup value is written as plain text, a
    /// RepeatGroup value becomes a WriteSpaces call with its length, and SpecialGroup1 and
    /// SpecialGroup2 each make a ᜋ call.
    /// </summary>
    private void WriteText(string text)
    {
        ElementWriter writeContext = context.jfc();

        foreach (Match match in ParagraphExporter.SpecialCharRegex.Matches(text))
        {
            string plainText = match.Groups[TextGroup].Value;
            if (CommonHelper.IsNotNullOrEmpty(plainText))
            {
                writeContext.ᜅ(plainText);
            }

            string repeated = match.Groups[RepeatGroup].Value;
            if (CommonHelper.IsNotNullOrEmpty(repeated))
            {
                this.WriteSpaces(repeated.Length);
            }

            if (CommonHelper.IsNotNullOrEmpty(match.Groups[SpecialGroup1].Value))
            {
                this.WriteSeparator();
            }

            if (CommonHelper.IsNotNullOrEmpty(match.Groups[SpecialGroup2].Value))
            {
                writeContext.ᜋ("");
            }
        }
    }

    private void WriteSeparator()
    {
        context.jfc().ᜋ("");
    }

    /// <summary>
    /// A count of zero or less writes nothing. A count of one uses the single form; larger counts
    /// pass through string.Format, so one call covers the whole run.
    /// </summary>
    private void WriteSpaces(int count)
    {
        if (count > 0)
        {
            if (count == 1)
            {
                context.jfc().ᜋ("");
            }
            else
            {
                context.jfc().ᜋ(string.Format("", count));
            }
        }
    }

    internal static string NormalizeSoftHyphens(string text)
    {
        if (text != null)
        {
            text = text.Replace('\x1e', '‑');
            text = text.Replace('\x1f', '\u00AD');
        }
        return text;
    }

    /// <summary>
    /// A run is skipped only if all four hold: the element writer's ᜉ result is rejected by
    /// IsNotNullOrEmpty, the run has no break, and it holds neither ᜱ nor hvg, the markers
    /// WriteText turns into element calls.
    /// </summary>
    private bool ShouldSkipText(string text, bool hasBreak)
    {
        return
            !CommonHelper.IsNotNullOrEmpty(context.jfc().ᜉ(text))
            &&
            !hasBreak
            &&
            text.IndexOf(TextConstants.ᜱ) == -1
            &&
            text.IndexOf(TextConstants.hvg) == -1;
    }

    #endregion

    #region Fields

    /// <summary>
    /// This context is shared with both writers and supplies the stage, the jf flags and the
    /// element writer that every method reads.
    /// </summary>
    private readonly spr᜔ context;

    private readonly OpenDocumentContentWriter contentWriter;
    
    private readonly ListItemWriter listItemWriter;

    #endregion

    #region Constants

    /// <summary>
    /// These are group indices into BreakRegex in the pattern's group order: 1 captures ᝅ, 2
    /// captures ᝄ, 3 captures ᝆ, and 4 captures the three joined together.
    /// </summary>
    private const int BreakGroup1 = 1;
    private const int BreakGroup2 = 2;
    private const int BreakGroup3 = 3;
    private const int SegmentGroup = 4;

    /// <summary>
    /// These are group indices into SpecialCharRegex, kept apart from the BreakRegex indices even
    /// where the numbers match.
    /// </summary>
    private const int SpecialGroup1 = 1;
    private const int SpecialGroup2 = 2;
    private const int RepeatGroup = 3;
    private const int TextGroup = 5;

    #endregion

    #region Constants

    /// <summary>
    /// Being static, the compiled pattern is built once and shared by all instances.
    /// </summary>
    private static readonly Regex BreakRegex =
        new Regex(
            "(" + TextConstants.ᝅ + ")|(" + TextConstants.ᝄ + ")|(" +
            TextConstants.ᝆ + ")|(" + TextConstants.ᝅ + TextConstants.ᝄ +
            TextConstants.ᝆ + ")",
            RegexOptions.Compiled | RegexOptions.Singleline);
    
    private static readonly Regex SpecialCharRegex = 
        new Regex(
            "(" + TextConstants.hvg + ")|(" + TextConstants.ᜱ + ")|(" +
            TextConstants.hvi + ")|(" + TextConstants.hvg + TextConstants.hvi +
            TextConstants.ᜱ + ")",
            RegexOptions.Compiled | RegexOptions.Singleline);

    #endregion
}
