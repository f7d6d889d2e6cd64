/*
 * Helpers that link a paragraph's comment marks to bookmarks with the same text, classify bookmark
 * and comment text by match count against the number regex, locate an item within its paragraph,
 * and flatten comment, text box or table content into plain text. Every paragraph scan reads the
 * shared currentParagraph field, so it must point at the paragraph that holds the marks before any
 * of these methods is called. Each scan works with item indices, and GetTextBetween turns an index
 * pair into the text of the TextRange items strictly between them. The bookmark and regex checks
 * return false whenever document.HTMLSentenceIdentifier is off.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Returns the name of a bookmark in currentParagraph whose text equals the text between the
    /// start and end marks of the given comment, or null if none qualifies.
    /// </summary>
    private string GetCommentText(int commentId)
    {
        CommentMark startMark = null;
        WelriTec.Fields.Comment comment = null;
        string bookmarkEnd = null;

        ParagraphItemCollection paraItemCollection = currentParagraph.Items;
        // Maps a bookmark name to {start index, end index}; the end stays -1 until a BookmarkEnd
        // with that name is seen.
        Dictionary<string, int[]> bookmarkStartDir = new Dictionary<string, int[]>();
        int beginIndex = 0;
        int endIndex = 0;

        for (int i = 0; i < paraItemCollection.Count; i++)
        {
            //Get the bookmark's start index
            if (paraItemCollection[i] is BookmarkStart)
            {
                int[] indexArray = new int[] { i, -1 };
                bookmarkStartDir.Add((paraItemCollection[i] as BookmarkStart).Name, indexArray);
            }

            //Get the bookmark's end index
            if (paraItemCollection[i] is BookmarkEnd)
            {
                // Assumes each BookmarkEnd follows its BookmarkStart in this paragraph; an end
                // without a start is skipped, and a duplicate start name throws
                // on Add above.
                int[] indexArray;
                if (bookmarkStartDir.TryGetValue((paraItemCollection[i] as BookmarkEnd).Name, out indexArray))
                    indexArray[1] = i;
            }

            //Get the comment's start and end index in the paragraphItemCollection
            if (paraItemCollection[i] is CommentMark)
            {
                startMark = paraItemCollection[i] as CommentMark;
                // If the comment id has several start or end marks, the last of each wins; if a
                // mark is missing, its index stays 0.
                if (startMark.CommentId == commentId && startMark.Type == CommentMarkType.CommentStart)
                {
                    beginIndex = i;
                }
                else if (startMark.CommentId == commentId && startMark.Type == CommentMarkType.CommentEnd)
                {
                    endIndex = i;
                }
            }
        }

        // Finds the Comment object for this id; it stays null if no comment in the document has a
        // matching CommentId.
        foreach (WelriTec.Fields.Comment each in document.Comments)
        {
            if (each.Format.CommentId == commentId)
            {
                comment = each;
                break;
            }
        }

        string commentText = GetTextBetween(currentParagraph, beginIndex, endIndex);

        //Search the bookmark and return it.
        foreach (string key in bookmarkStartDir.Keys)
        {
            int[] arry = bookmarkStartDir[key];
            int index1 = arry[0];
            int index2 = arry[1];

            //The bookmark's content is the comment's content.
            if (GetTextBetween(currentParagraph, index1, index2) != commentText) continue;

            // A bookmark qualifies if it ends two items after the comment end (for example comment
            // end at 5 and bookmark end at 7), or if the comment has no entry in commentBookmarks
            // yet; the first qualifying key in dictionary order is returned.
            if (index2 == endIndex + 2 || !commentBookmarks.ContainsKey(comment))
            {
                bookmarkEnd = key;
                break;
            }
        }

        return bookmarkEnd;
    }

    /// <summary>
    /// True when the comment's text has exactly one match of the number regex and that match runs
    /// to the end of the text.
    /// </summary>
    private bool IsStandaloneNumber(int commentId)
    {
        if (document.HTMLSentenceIdentifier)
        {
            string endStr = string.Empty;
            bool isResponseEnd = TryGetBookmarkText(commentId.ToString(), true, ref endStr);

            Regex chindex = CreateNumberRegex();
            MatchCollection matchCol = chindex.Matches(endStr);
            if (isResponseEnd && matchCol.Count == 1)
            {
                // End offset of the only match; for example, a match at index 4 with length 3 in a
                // 7-character string ends at 7, which equals the length.
                int endIndex = matchCol[matchCol.Count - 1].Index + matchCol[matchCol.Count - 1].Length;
                if (endIndex == endStr.Length) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the found flag is used here; the text read into endStr is discarded.
    /// </summary>
    private bool HasNumberBookmark(int commentId)
    {
        string endStr = string.Empty;
        return TryGetBookmarkText(commentId.ToString(), true, ref endStr);
    }

    /// <summary>
    /// True when the bookmark's text is found, is not a single number match that ends the text, and
    /// is not the whole paragraph text.
    /// </summary>
    private bool IsStandaloneText(string bookmarkEnd)
    {
        string str1 = string.Empty;
        bool isResponseStart = TryGetBookmarkText(bookmarkEnd, false, ref str1);

        Regex chindex = CreateNumberRegex();
        MatchCollection matchCol = chindex.Matches(str1);
        if (isResponseStart && matchCol.Count == 1)
        {
            int endIndex = matchCol[matchCol.Count - 1].Index + matchCol[matchCol.Count - 1].Length;
            if (endIndex == str1.Length) return false;
        }

        // A bookmark that covers the entire paragraph does not count as standalone text.
        if (str1 == currentParagraph.Text)
        {
            isResponseStart = false;
        }

        return isResponseStart;
    }

    /// <summary>
    /// Fills str with the text between either the comment marks of the id in key (isStart true) or
    /// the bookmark named key (isStart false), and returns whether that span counts as found.
    /// </summary>
    private bool TryGetBookmarkText(string key, bool isStart, ref string str)
    {
        bool isFound = false;
        if (!document.HTMLSentenceIdentifier) return isFound;

        ParagraphItemCollection paraItemCollection = currentParagraph.Items;
        int beginIndex = 0, endIndex = 0, commentId = 0;
        if (isStart)
        {
            // In comment mode key must hold a number; int.Parse throws FormatException otherwise.
            commentId = int.Parse(key);
        }

        for (int index = 0; index < paraItemCollection.Count; index++)
        {
            if (isStart)
            {
                if (paraItemCollection[index] is CommentMark)
                {
                    CommentMark s = paraItemCollection[index] as CommentMark;
                    if (s.CommentId == commentId && s.Type == CommentMarkType.CommentStart)
                    {
                        beginIndex = index;
                    }
                    else if (s.CommentId == commentId && s.Type == CommentMarkType.CommentEnd)
                    {
                        endIndex = index;
                        // The scan stops at the first matching end mark, so a later start mark for
                        // the same id is not seen.
                        break;
                    }
                }
                continue;
            }

            if (paraItemCollection[index] is BookmarkStart && (paraItemCollection[index] as BookmarkStart).Name == key)
            {
                beginIndex = index;
                continue;
            }

            if (paraItemCollection[index] is BookmarkEnd && (paraItemCollection[index] as BookmarkEnd).Name == key)
            {
                endIndex = index;
                break;
            }
        }

        // If no matching start or end was found, both indices may be 0 and str is empty.
        str = GetTextBetween(currentParagraph, beginIndex, endIndex);

        if (!isStart)
        {
            // A bookmark span counts as missing only when it has no text and no comment items
            // between its ends.
            bool hasComment = false;
            for (int i = beginIndex + 1; i < endIndex; i++)
            {
                if (paraItemCollection[i] is WelriTec.Fields.Comment || paraItemCollection[i] is CommentMark)
                {
                    hasComment = true;
                    break;
                }
            }

            if (!hasComment && String.IsNullOrEmpty(str))
            {
                return false;
            }
        }

        // A span starting at item 0, including one that was not found at all, is treated as found.
        if (beginIndex == 0) return true;

        string commentText = null;
        // Walks back from the start item to the nearest TextRange; if none precedes the span it is
        // found, otherwise the result follows commentsEnabled.
        for (int i = beginIndex - 1; i >= 0; i--)
        {
            if (paraItemCollection[i] is TextRange)
            {
                commentText = (paraItemCollection[i] as TextRange).Text;
                break;
            }
        }

        if (commentText == null) return true;

        return commentsEnabled;
    }

    /// <summary>
    /// True only when the item is neither first nor last in its paragraph; items in a paragraph
    /// inside a table cell always count as middle.
    /// </summary>
    private bool IsMiddleItem(ParagraphBase paraBase)
    {
        if (IsLastInContainer(paraBase) || IsFirstInContainer(paraBase))
            return false;
        else
            return true;
    }

    private bool IsLastInContainer(ParagraphBase paraBase)
    {
        Paragraph p = paraBase.GetOwnerParagraph();
        if (p != null)
        {
            bool isLast = false;
            // An item inside inline content control content counts as last when that content is
            // the paragraph's last child and the item is the content's last child.
            if (paraBase.Owner is SDTInlineContent
                && p.ChildObjects.LastItem == paraBase.Owner.Owner
                && (paraBase.Owner as SDTInlineContent).ChildObjects.LastItem == paraBase)
            {
                isLast = true;
            }
            else if (p.ChildObjects.LastItem == paraBase)
            {
                isLast = true;
            }

            // Paragraphs inside a table cell never report their items as last.
            if (isLast && !p.IsInCell)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsFirstInContainer(ParagraphBase paraBase)
    {
        Paragraph p = paraBase.GetOwnerParagraph();
        if (p != null)
        {
            bool isFirst = false;
            // Same nesting rule as IsLastInContainer, applied to the first child.
            if (paraBase.Owner is SDTInlineContent
                && p.ChildObjects.FirstItem == paraBase.Owner.Owner
                && (paraBase.Owner as SDTInlineContent).ChildObjects.FirstItem == paraBase)
            {
                isFirst = true;
            }
            else if (p.ChildObjects.FirstItem == paraBase)
            {
                isFirst = true;
            }

            if (isFirst && !p.IsInCell)
            {
                return true;
            }
        }
        return false;
    }

    #region Method

    //Get the text of paragraphBase's owner by index
    private string GetTextBetween(Paragraph paraBase, int beginIndex, int endIndex)
    {
        // Both bounds are excluded, so adjacent indices such as 3 and 4, or a begin greater than
        // the end, give an empty string.
        ParagraphItemCollection paraItemCollection = paraBase.Items;
        StringBuilder sb = new StringBuilder();

        for (int i = beginIndex + 1; i < endIndex; i++)
        {
            // Only TextRange items add text; marks, bookmarks and other inline items are skipped.
            if (!(paraItemCollection[i] is TextRange)) continue;

            sb.Append((paraItemCollection[i] as TextRange).Text);
        }

        return sb.ToString();
    }

    //Get the text of items's owner.
    private string GetPlainText(DocumentObjectCollection items)
    {
        StringBuilder sb = new StringBuilder();
        // Comment and text box bodies add each paragraph's text and recurse into other child
        // objects; paragraph texts are joined with no separator.
        if (items.Owner.Owner is WelriTec.Fields.Comment)
        {
            foreach (DocumentObject each in items)
            {
                if (each is Paragraph)
                {
                    sb.Append((each as Paragraph).Text);
                }
                else sb.Append(GetPlainText(each.ChildObjects).ToString());
            }
        }
        else if (items.Owner.Owner is TextBox)
        {
            foreach (DocumentObject each in items)
            {
                if (each is Paragraph)
                {
                    sb.Append((each as Paragraph).Text);
                }
                else sb.Append(GetPlainText(each.ChildObjects).ToString());
            }
        }
        else if (items.Owner is Table)
        {
            foreach (DocumentObject each in items)
            {
                foreach (DocumentObject each2 in (each as TableRow).ChildObjects)
                {
                    foreach (DocumentObject content in (each2 as TableCell).ChildObjects)
                    {
                        if (content is Paragraph) sb.Append((content as Paragraph).Text);
                        else sb.Append(GetPlainText(content.ChildObjects).ToString());
                    }
                }
            }
        }
        // Items whose owner is not a comment, text box or table give an empty string.
        return sb.ToString();
    }

    #endregion
}
