/*
 * Writes a paragraph's text ranges as styled run elements through the XML writer, and maps an
 * image format to an extension string. When the document's HTMLSentenceIdentifier is set,
 * WriteParagraphText splits the text with the aabi() regex and groups matches until a boundary.
 * Each group can be wrapped in comment elements opened by WriteOpenComments and ended by
 * CloseOpenComments. The fields commentsEnabled, commentOpen and bookmarkWritten decide whether a
 * group gets a wrapper, and levelNumbers decides which comment ids it covers. ClearCommentsInRange
 * drops ids whose end marks appear before the next text range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// PNG, WMF and EMF share one branch and GIF has another. Any other format keeps the initial
    /// value.
    /// </summary>
    private string GetImageExtension(ImageFormat format)
    {
        string result = BookmarkStart.b("", 3);
        if (format == ImageFormat.Png || format == ImageFormat.Wmf || format == ImageFormat.Emf)
        {
            result = BookmarkStart.b("", 3);
        }
        else if (format == ImageFormat.Gif)
        {
            result = BookmarkStart.b("", 3);
        }
        return result;
    }

    /// <summary>
    /// Writes one text range. Plain ranges become a single run, while sentence-identified ranges
    /// are cut into groups that end at East Asian characters or certain separator characters.
    /// </summary>
    private void WriteParagraphText(TextRange textRange)
    {
        if (textRange == null)
        {
            return;
        }

        string text = textRange.Text;
        if (text.Length <= 0 || text[0] == '\u0002')
        {
            if (textRange.Document.HTMLSentenceIdentifier
                && textRange.Owner is Paragraph
                && textRange == (textRange.Owner as Paragraph).adov())
            {
                commentsEnabled = true;
            }
            return;
        }

        bool isTextRange = textRange.DocumentObjectType == DocumentObjectType.TextRange;
        // Non-TextRange objects, and documents without HTMLSentenceIdentifier, get one styled run
        // with no segmentation or comment wrapping.
        if (!isTextRange || !textRange.Document.HTMLSentenceIdentifier)
        {
            WriteStyledRun(textRange, text);
            return;
        }

        Regex regex = aabi();
        MatchCollection matches = regex.Matches(text);
        TextRange lastTextRange = null;
        if (textRange.Owner is Paragraph)
        {
            if (textRange == (textRange.Owner as Paragraph).adov())
            {
                commentsEnabled = true;
            }
            // The paragraph items are scanned backwards for the last TextRange, so only that range
            // closes comments after writing its trailing remainder.
            ParagraphItemCollection items = (textRange.Owner as Paragraph).Items;
            for (int index = items.Count - 1; index >= 0; index--)
            {
                if (items[index] is TextRange)
                {
                    lastTextRange = items[index] as TextRange;
                    break;
                }
            }
        }

        bool isLast = textRange == lastTextRange;
        int position = 0;
        string pending = string.Empty;
        IEnumerator enumerator = matches.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Match match = (Match)enumerator.Current;
                position = match.Index + match.Length;
                // A match ending exactly at the text end flushes pending text, closes comments and
                // stops. The remainder block below is then skipped because position equals the
                // length.
                if (position == text.Length)
                {
                    if (commentsEnabled && !commentOpen && !bookmarkWritten)
                    {
                        WriteOpenComments();
                    }
                    WriteStyledRun(textRange, string.Concat(pending, match.Value));
                    if (!commentOpen)
                    {
                        ClearCommentsInRange(textRange);
                        CloseOpenComments();
                    }
                    commentsEnabled = true;
                    break;
                }

                // For a match ending at position 3, text[1] and text[3] are tested for the East
                // Asian category, and failing that, text[2] is compared with the b(...) string or
                // a no-break space. The position != 1 guard avoids reading index -1.
                bool previousIsEastAsian = position != 1
                    && textRange.kf(text[position - 2].ToString()) == CharCategory.EastAsian;
                bool nextIsEastAsian = textRange.kf(text[position].ToString()) == CharCategory.EastAsian;
                bool isBoundary = previousIsEastAsian || nextIsEastAsian;
                if (!isBoundary)
                {
                    string lastChar = text[position - 1].ToString();
                    isBoundary = lastChar.Equals(BookmarkStart.b("", 14))
                        || lastChar.Equals('\u00A0'.ToString());
                }

                if (isBoundary)
                {
                    if (commentsEnabled && !commentOpen && !bookmarkWritten)
                    {
                        WriteOpenComments();
                    }
                    WriteStyledRun(textRange, string.Concat(pending, match.Value));
                    if (!commentOpen)
                    {
                        CloseOpenComments();
                    }
                    pending = string.Empty;
                    commentsEnabled = true;
                }
                else
                {
                    // Non-boundary matches accumulate in pending and are emitted with the next
                    // boundary match or the trailing remainder.
                    pending = pending + match.Value;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // If the regex finds no match, position stays 0 and the whole text is written here as one
        // run.
        if (text.Length > position)
        {
            if (commentsEnabled && !commentOpen && !bookmarkWritten)
            {
                WriteOpenComments();
            }
            WriteStyledRun(textRange, string.Concat(pending, text.Substring(position)));
            if (isLast && !commentOpen)
            {
                ClearCommentsInRange(textRange);
                CloseOpenComments();
            }
            // After a trailing remainder, comments stay disabled until a later boundary or the
            // adov() item sets the flag again.
            commentsEnabled = false;
        }
    }

    /// <summary>
    /// Starts the run element only when HasVisibleRevision returns false. It adds the character
    /// style chain and the formatted style as attributes, writes the text, and always calls
    /// WriteEndElement.
    /// </summary>
    private void WriteStyledRun(TextRange textRange, string text)
    {
        if (!HasVisibleRevision(textRange))
        {
            writer.WriteStartElement(BookmarkStart.b("", 5));
        }

        string style = ToStyleString(textRange.CharacterFormat);
        if (textRange.CharacterFormat.CharStyleName != null && textRange.CharacterFormat.CharStyleName.Length > 0)
        {
            Style charStyle = textRange.Document.Styles.FindByName(textRange.CharacterFormat.CharStyleName);
            string styleChain = BuildStyleChain(charStyle, textRange.Document);
            writer.WriteAttributeString(BookmarkStart.b("", 5), styleChain);
            if (!string.IsNullOrEmpty(textRange.CharacterFormat.CharStyleName))
            {
                // The style string is passed through ApplyKeyedReplacements keyed by the character
                // style name, after the chain attribute has been written.
                style = ApplyKeyedReplacements(textRange.CharacterFormat.CharStyleName, style);
            }
        }

        if (style.Length > 0)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 5), style);
        }

        // Empty text gets a fixed raw string instead of escaped text.
        if (text == string.Empty)
        {
            writer.WriteRaw(BookmarkStart.b("", 5));
        }
        else
        {
            WriteEscapedText(text);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Starts the wrapper element. When HTMLCustomComment is set and levelNumbers has ids, it also
    /// opens an extra element for each id with comment text and calls WriteCommentData for every
    /// id. The element counts must match what CloseOpenComments ends.
    /// </summary>
    private void WriteOpenComments()
    {
        writer.WriteStartElement(BookmarkStart.b("", 13));
        writer.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        if (!document.HTMLCustomComment || levelNumbers.Count <= 0)
        {
            return;
        }

        foreach (int commentId in levelNumbers)
        {
            if (GetCommentText(commentId) != null)
            {
                writer.WriteStartElement(BookmarkStart.b("", 13));
                writer.WriteAttributeString(BookmarkStart.b("", 13), commentAttributes[commentId][3]);
            }
            WriteCommentData(commentId);
        }
    }

    /// <summary>
    /// Ends the wrapper and clears bookmarkWritten. For each id it ends one element, plus a second
    /// one where GetCommentText is non-null, reversing the structure written by WriteOpenComments.
    /// </summary>
    private void CloseOpenComments()
    {
        writer.WriteEndElement();
        bookmarkWritten = false;
        if (!document.HTMLCustomComment || levelNumbers.Count <= 0)
        {
            return;
        }

        foreach (int commentId in levelNumbers)
        {
            writer.WriteEndElement();
            if (GetCommentText(commentId) != null)
            {
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Removes from levelNumbers each comment id whose CommentEnd mark lies between this range and
    /// the next TextRange in currentParagraph. Those comments are then not reopened around later
    /// text.
    /// </summary>
    private void ClearCommentsInRange(TextRange textRange)
    {
        int start = -1;
        int end = -1;
        // If the range is not found, start stays -1 and both scans begin at index 0.
        for (int index = 0; index < currentParagraph.Items.Count; index++)
        {
            if (currentParagraph.Items[index] is TextRange
                && currentParagraph.Items[index] as TextRange == textRange)
            {
                start = index;
                break;
            }
        }

        for (int index = start + 1; index < currentParagraph.Items.Count; index++)
        {
            if (currentParagraph.Items[index] is TextRange)
            {
                end = index;
                break;
            }
        }

        if (end == -1)
        {
            // With no later TextRange, the scan runs to the end of the paragraph's items.
            end = currentParagraph.Items.Count;
        }

        for (int index = start + 1; index < end; index++)
        {
            CommentMark mark = currentParagraph.Items[index] as CommentMark;
            if (mark != null
                && mark.Type == CommentMarkType.CommentEnd
                && levelNumbers.Contains(mark.CommentId))
            {
                levelNumbers.Remove(mark.CommentId);
            }
        }
    }

    /// <summary>
    /// Returns true for insert or delete revisions after passing the range to aabe, so
    /// WriteStyledRun then writes no start element of its own. It returns false for ordinary text.
    /// </summary>
    private bool HasVisibleRevision(TextRange textRange)
    {
        if (textRange.IsInsertRevision)
        {
            if (textRange.Document.HTMLTrackChanges)
            {
                aabe(BookmarkStart.b("", 8), textRange);
            }
            else
            {
                aabe(BookmarkStart.b("", 8), textRange);
            }
            return true;
        }

        if (textRange.IsDeleteRevision)
        {
            if (textRange.Document.HTMLTrackChanges)
            {
                aabe(BookmarkStart.b("", 8), textRange);
            }
            else
            {
                aabe(BookmarkStart.b("", 8), textRange);
            }
            return true;
        }

        return false;
    }
}
