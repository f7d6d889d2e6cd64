/*
 * Relates comment marks and bookmarks in the paragraph being written (currentParagraph) to the
 * text they enclose. Helpers walk the paragraph items by index, find the start and end markers,
 * and read the TextRange text strictly between two indexes through GetParagraphTextRange.
 * FindBookmarkedText is the shared locator behind IsCommentIdStandalone, IsCommentIdMarked and
 * ContainsWholeText, and it returns false at once when document.HTMLSentenceIdentifier is off.
 * Further helpers gather the text of comment, text box or table content, and test whether an
 * inline item sits first or last in its paragraph outside table cells.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Returns the name of a bookmark whose enclosed text equals the text between this comment's
    /// start and end marks, or null if none qualifies. A bookmark matches only if its end lies two
    /// items after the comment end, or the comment is not yet a key in commentNames.
    /// </summary>
    private string GetCommentText(int commentId)
    {
        string result = null;
        ParagraphItemCollection items = currentParagraph.Items;
        // Each bookmark name maps to {startIndex, endIndex}, and the end stays -1 until a
        // BookmarkEnd with that name is seen. Dictionary.Add throws if two BookmarkStart items
        // share a name.
        Dictionary<string, int[]> bookmarks = new Dictionary<string, int[]>();
        // Both stay 0 if the comment marks are absent, so the comment text comes out empty.
        int start = 0;
        int end = 0;

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] is BookmarkStart)
            {
                bookmarks.Add((items[i] as BookmarkStart).Name, new int[] { i, -1 });
            }
            if (items[i] is BookmarkEnd)
            {
                int[] range;
                if (bookmarks.TryGetValue((items[i] as BookmarkEnd).Name, out range))
                {
                    // The array is held by the dictionary by reference, so this writes the end
                    // index into the stored entry.
                    range[1] = i;
                }
            }
            if (items[i] is CommentMark)
            {
                CommentMark mark = items[i] as CommentMark;
                // The loop does not break, so if a mark repeats, the last start and last end for
                // this id are the ones kept.
                if (mark.CommentId == commentId && mark.Type == CommentMarkType.CommentStart)
                {
                    start = i;
                }
                else if (mark.CommentId == commentId && mark.Type == CommentMarkType.CommentEnd)
                {
                    end = i;
                }
            }
        }

        Comment comment = null;
        foreach (Comment item in document.Comments)
        {
            if (item.Format.CommentId == commentId)
            {
                comment = item;
                break;
            }
        }

        // Example: items 0 BookmarkStart, 1 CommentStart, 2 TextRange "Hi", 3 CommentEnd, 4 a
        // non-text item, 5 BookmarkEnd. The comment text from 1..3 is "Hi", the bookmark text from
        // 0..5 is also "Hi", and 5 == 3 + 2, so that bookmark's name is returned.
        string commentText = GetParagraphTextRange(currentParagraph, start, end);
        foreach (string name in bookmarks.Keys)
        {
            int[] range = bookmarks[name];
            // A bookmark with no end (-1) reads as empty text, because the loop inside
            // GetParagraphTextRange never runs.
            string text = GetParagraphTextRange(currentParagraph, range[0], range[1]);
            if (text == commentText && (range[1] == end + 2 || !commentNames.ContainsKey(comment)))
            {
                result = name;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// True only when the comment's marks are found and their text holds exactly one
    /// IdentifierPattern match that ends at the last character of the text.
    /// </summary>
    private bool IsCommentIdStandalone(int commentId)
    {
        if (!document.HTMLSentenceIdentifier)
        {
            return false;
        }

        bool found = false;
        string text = string.Empty;
        found = FindBookmarkedText(commentId.ToString(), true, ref text);
        Regex pattern = IdentifierPattern();
        MatchCollection matches = pattern.Matches(text);
        if (found && matches.Count == 1)
        {
            // Example: for text of length 12, a match at index 8 with length 4 ends at 12, so the
            // text ends with the identifier.
            int matchEnd = matches[matches.Count - 1].Index + matches[matches.Count - 1].Length;
            if (matchEnd == text.Length)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The located text is discarded, so only the found flag from FindBookmarkedText matters here.
    /// </summary>
    private bool IsCommentIdMarked(int commentId)
    {
        string text = string.Empty;
        return FindBookmarkedText(commentId.ToString(), true, ref text);
    }

    /// <summary>
    /// Reverses the standalone test: it returns false when the bookmark text is a single identifier
    /// match ending the text, or when the bookmark spans the whole paragraph text.
    /// </summary>
    private bool ContainsWholeText(string bookmarkName)
    {
        bool found = false;
        string text = string.Empty;
        found = FindBookmarkedText(bookmarkName, false, ref text);
        Regex pattern = IdentifierPattern();
        MatchCollection matches = pattern.Matches(text);
        if (found && matches.Count == 1)
        {
            int matchEnd = matches[matches.Count - 1].Index + matches[matches.Count - 1].Length;
            if (matchEnd == text.Length)
            {
                return false;
            }
        }
        if (text == currentParagraph.Text)
        {
            found = false;
        }
        return found;
    }

    /// <summary>
    /// Writes the marked text into text and reports whether the marked region qualifies. That holds
    /// when it starts the paragraph, when no TextRange precedes it, or when includeNestedText is
    /// set.
    /// </summary>
    private bool FindBookmarkedText(string name, bool isComment, ref string text)
    {
        bool result = false;
        if (!document.HTMLSentenceIdentifier)
        {
            return result;
        }

        ParagraphItemCollection items = currentParagraph.Items;
        int start = 0;
        int end = 0;
        int commentId = 0;
        if (isComment)
        {
            // Callers pass commentId.ToString() when isComment is true, so the string is expected
            // to parse as an int.
            commentId = int.Parse(name);
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (isComment)
            {
                if (items[i] is CommentMark)
                {
                    CommentMark mark = items[i] as CommentMark;
                    if (mark.CommentId == commentId && mark.Type == CommentMarkType.CommentStart)
                    {
                        start = i;
                    }
                    else if (mark.CommentId == commentId && mark.Type == CommentMarkType.CommentEnd)
                    {
                        end = i;
                        // Stops at the first matching end mark. If none is found, end stays 0 and
                        // the text is empty.
                        break;
                    }
                }
            }
            else if (items[i] is BookmarkStart && (items[i] as BookmarkStart).Name == name)
            {
                start = i;
            }
            else if (items[i] is BookmarkEnd && (items[i] as BookmarkEnd).Name == name)
            {
                end = i;
                break;
            }
        }

        text = GetParagraphTextRange(currentParagraph, start, end);

        // A bookmark that encloses no text and no comment item is rejected as not found.
        if (!isComment)
        {
            bool hasComment = false;
            for (int i = start + 1; i < end; i++)
            {
                if (items[i] is Comment || items[i] is CommentMark)
                {
                    hasComment = true;
                    break;
                }
            }
            if (!hasComment && string.IsNullOrEmpty(text))
            {
                return false;
            }
        }

        // Index 0 means the start marker is the first item, or that no start marker was found.
        // Both cases count as found.
        if (start == 0)
        {
            result = true;
            return result;
        }

        string previousText = null;
        // Scans backward for the nearest TextRange before the start. Only whether one exists is
        // used.
        for (int i = start - 1; i >= 0; i--)
        {
            if (items[i] is TextRange)
            {
                previousText = (items[i] as TextRange).Text;
                break;
            }
        }

        if (previousText == null || includeNestedText)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Bounds are exclusive, and only TextRange items contribute. For example, start 1 and end 3
    /// read index 2 alone, and end &lt;= start + 1 yields "".
    /// </summary>
    private string GetParagraphTextRange(Paragraph paragraph, int start, int end)
    {
        ParagraphItemCollection items = paragraph.Items;
        StringBuilder builder = new StringBuilder();
        for (int i = start + 1; i < end; i++)
        {
            if (items[i] is TextRange)
            {
                builder.Append((items[i] as TextRange).Text);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Recursively concatenates paragraph text under comment or text box content, or under a table
    /// by rows, then cells, then children. For any other owner it returns an empty string.
    /// </summary>
    private string GetObjectsText(DocumentObjectCollection objects)
    {
        StringBuilder builder = new StringBuilder();

        if (objects.Owner.Owner is Comment || objects.Owner.Owner is TextBox)
        {
            foreach (DocumentObject child in objects)
            {
                if (child is Paragraph)
                {
                    builder.Append((child as Paragraph).Text);
                }
                else
                {
                    builder.Append(GetObjectsText(child.ChildObjects));
                }
            }
        }
        else if (objects.Owner is Table)
        {
            foreach (DocumentObject row in objects)
            {
                foreach (DocumentObject cell in (row as TableRow).ChildObjects)
                {
                    foreach (DocumentObject child in (cell as TableCell).ChildObjects)
                    {
                        if (child is Paragraph)
                        {
                            builder.Append((child as Paragraph).Text);
                        }
                        else
                        {
                            builder.Append(GetObjectsText(child.ChildObjects));
                        }
                    }
                }
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// True when the item is the paragraph's last child, or the last child of an SDTInlineContent
    /// that is itself last in the paragraph. It returns false for items in table cells or with no
    /// owner paragraph.
    /// </summary>
    private bool IsLastInContainer(ParagraphBase item)
    {
        Paragraph paragraph = item.GetOwnerParagraph();
        if (paragraph == null)
        {
            return false;
        }

        // item.Owner.Owner is the inline content control that wraps the SDTInlineContent.
        bool lastInContent = item.Owner is SDTInlineContent
            && paragraph.ChildObjects.LastItem == item.Owner.Owner
            && (item.Owner as SDTInlineContent).ChildObjects.LastItem == item;
        if (!lastInContent && paragraph.ChildObjects.LastItem != item)
        {
            return false;
        }

        if (paragraph.IsInCell)
        {
            return false;
        }
        return true;
    }

    private bool IsFirstInContainer(ParagraphBase item)
    {
        Paragraph paragraph = item.GetOwnerParagraph();
        if (paragraph == null)
        {
            return false;
        }

        bool firstInContent = item.Owner is SDTInlineContent
            && paragraph.ChildObjects.FirstItem == item.Owner.Owner
            && (item.Owner as SDTInlineContent).ChildObjects.FirstItem == item;
        if (!firstInContent && paragraph.ChildObjects.FirstItem != item)
        {
            return false;
        }

        if (paragraph.IsInCell)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true only when neither helper returns true. An item in a table cell, or one with no
    /// owner paragraph, therefore yields true, because both helpers return false for it.
    /// </summary>
    private bool IsEdgeParagraph(ParagraphBase item)
    {
        if (IsLastInContainer(item))
        {
            return false;
        }
        return !IsFirstInContainer(item);
    }
}
