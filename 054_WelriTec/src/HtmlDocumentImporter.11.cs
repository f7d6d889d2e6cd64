/*
 * Turns inline XML elements and comment elements into paragraph content and character formatting.
 * ImportInlineElement gets a CellStyleBuilder from ImportElement, maps the lower-cased tag name to
 * an index through a dictionary built on first use, and adjusts that builder or the block state.
 * It then recurses into the children through ProcessNodes and restores context with ExitContext.
 * ImportCommentElement reads a comment's attributes and wraps the imported child content in start
 * and end CommentMarks, with a Comment appended after them. It links replies to parents through
 * two shared maps: NameIndexes (comment name to comment id) and AttributeValues (comment name to
 * parent name).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    private void ImportInlineElement(XmlNode node)
    {
        // Lower-casing makes the tag lookup below case-insensitive.
        string tagName = node.Name.ToLower();
        string bookmarkName = string.Empty;
        // This one tag is dropped with its whole subtree: no formatting is applied and
        // ProcessNodes is never called for its children.
        if (tagName == BookmarkStart.b("", 12))
        {
            return;
        }

        CellStyleBuilder format = ImportElement(node);
        // Depth is recorded after ImportElement, so ExitContext can later tell whether child
        // processing left StateStack at this same depth.
        int stackDepth = StateStack.Count;
        bool pushedBlock = false;
        string color, face, size;
        XmlElement element;
        int tagIndex;

        // The tag-to-index table is built once and cached in LookupTables.ahxf, so later calls
        // only do the lookup.
        if (LookupTables.ahxf == null)
        {
            Dictionary<string, int> tagIndexes = new Dictionary<string, int>(23);
            tagIndexes.Add(BookmarkStart.b("", 12), 0);
            tagIndexes.Add(BookmarkStart.b("", 12), 1);
            tagIndexes.Add(BookmarkStart.b("", 12), 2);
            tagIndexes.Add(BookmarkStart.b("", 12), 3);
            tagIndexes.Add(BookmarkStart.b("", 12), 4);
            tagIndexes.Add(BookmarkStart.b("", 12), 5);
            tagIndexes.Add(BookmarkStart.b("", 12), 6);
            tagIndexes.Add(BookmarkStart.b("", 12), 7);
            tagIndexes.Add(BookmarkStart.b("", 12), 8);
            tagIndexes.Add(BookmarkStart.b("", 12), 9);
            tagIndexes.Add(BookmarkStart.b("", 12), 10);
            tagIndexes.Add(BookmarkStart.b("", 12), 11);
            tagIndexes.Add(BookmarkStart.b("", 12), 12);
            tagIndexes.Add(BookmarkStart.b("", 12), 13);
            tagIndexes.Add(BookmarkStart.b("", 12), 14);
            tagIndexes.Add(BookmarkStart.b("", 12), 15);
            tagIndexes.Add(BookmarkStart.b("", 12), 16);
            tagIndexes.Add(BookmarkStart.b("", 12), 17);
            tagIndexes.Add(BookmarkStart.b("", 12), 18);
            tagIndexes.Add(BookmarkStart.b("", 12), 19);
            tagIndexes.Add(BookmarkStart.b("", 12), 20);
            tagIndexes.Add(BookmarkStart.b("", 12), 21);
            tagIndexes.Add(BookmarkStart.b("", 12), 22);
            LookupTables.ahxf = tagIndexes;
        }

        // Tags missing from the table keep the format from ImportElement and fall through to plain
        // child processing.
        if (LookupTables.ahxf.TryGetValue(tagName, out tagIndex))
        {
            switch (tagIndex)
            {
                case 0:
                case 1:
                    format.smp(true);
                    break;

                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    format.smc(true);
                    break;

                case 7:
                    format.smw(true);
                    break;

                case 8:
                case 9:
                    format.smm(true);
                    break;

                case 10:
                    // A negative smz() value is replaced by 10 before the subtraction, so an unset
                    // value ends at 8. A value of 12 ends at 10.
                    if (format.smz() < 0f)
                    {
                        format.sme(10f);
                    }
                    format.sme(format.smz() - 2f);
                    break;

                case 11:
                    // Adds 2 to the current value: 12 becomes 14.
                    format.sme(format.smz() + 2f);
                    break;

                case 12:
                case 13:
                case 14:
                case 15:
                    // These four tags set both a fixed string through smw and a fixed value of 10
                    // through sme.
                    format.smw(BookmarkStart.b("", 12));
                    format.sme(10f);
                    break;

                case 16:
                    // All three attributes are optional. An empty result leaves that part of the
                    // format unchanged.
                    color = GetAttributeValue(node, BookmarkStart.b("", 12));
                    face = GetAttributeValue(node, BookmarkStart.b("", 12));
                    if (color.Length > 0)
                    {
                        format.smz(ColorParser.aciz(color));
                    }
                    if (face.Length > 0)
                    {
                        format.smw(face);
                    }
                    size = GetAttributeValue(node, BookmarkStart.b("", 12));
                    // The size attribute is applied only when format.snq() returns true.
                    if (size.Length > 0 && format.snq())
                    {
                        ApplyHeadingFontSize(size, format);
                    }
                    break;

                case 17:
                    // Clearing currentParagraph makes the next content start in a new paragraph
                    // rather than joining the preceding inline run.
                    currentParagraph = null;
                    // The block flag is pushed only when slx is false. pushedBlock records this so
                    // the flag is popped exactly once after the children.
                    if (!format.slx)
                    {
                        BlockFlagStack.Push(true);
                        pushedBlock = true;
                        ApplyNodeFlags(true, node, format);
                    }
                    break;

                case 18:
                    currentParagraph = null;
                    if (!format.slx)
                    {
                        BlockFlagStack.Push(true);
                        pushedBlock = true;
                        // Same handling as the previous case, except that ApplyNodeFlags receives
                        // false instead of true.
                        ApplyNodeFlags(false, node, format);
                    }
                    break;

                case 19:
                    format.smz(Color.Blue);
                    format.smw(true);
                    break;

                case 20:
                    format.sme(SubSuperScript.SuperScript);
                    break;

                case 21:
                    format.sme(SubSuperScript.SubScript);
                    break;

                case 22:
                    // The bookmark name is read only from a real XmlElement. Other node kinds
                    // leave it empty and add no bookmark.
                    element = node as XmlElement;
                    if (element != null)
                    {
                        bookmarkName = element.GetAttribute(BookmarkStart.b("", 12));
                    }
                    break;
            }
        }

        // A start and end bookmark bracket the children only when a name was found and there is
        // content to enclose.
        if (node.HasChildNodes && !string.IsNullOrEmpty(bookmarkName))
        {
            AppendBookmark(bookmarkName, true);
        }
        ProcessNodes(node.ChildNodes);
        if (node.HasChildNodes && !string.IsNullOrEmpty(bookmarkName))
        {
            AppendBookmark(bookmarkName, false);
        }
        if (pushedBlock)
        {
            // Popping the flag and clearing currentParagraph again closes the block, so text after
            // this element goes to a fresh paragraph.
            BlockFlagStack.Pop();
            currentParagraph = null;
        }
        ExitContext(stackDepth == StateStack.Count);
    }

    private void ImportCommentElement(XmlNode node)
    {
        string commentText = null;
        string author = null;
        string dateText = null;
        string commentName = null;
        string parentName = null;

        // Attribute names are matched after lower-casing. A repeated attribute overwrites the
        // earlier value.
        foreach (XmlAttribute attribute in node.Attributes)
        {
            string attributeName = attribute.LocalName.ToLower();
            if (attributeName == BookmarkStart.b("", 9))
            {
                author = attribute.Value;
            }
            else if (attributeName == BookmarkStart.b("", 9))
            {
                dateText = attribute.Value;
            }
            else if (attributeName == BookmarkStart.b("", 9))
            {
                commentText = attribute.Value;
            }
            else if (attributeName == BookmarkStart.b("", 9))
            {
                commentName = attribute.Value;
            }
            else if (attributeName == BookmarkStart.b("", 9))
            {
                parentName = attribute.Value;
            }
        }

        DateTime date;
        // Main path: the comment has text, has child content to anchor to, and its name is not yet
        // registered.
        if (commentText != null && !NameIndexes.ContainsKey(commentName) && node.ChildNodes.Count != 0)
        {
            int commentId = UniqueIdAllocator.ThreadRandom().Next();
            // Start and end marks share one id, which also becomes the Comment's CommentId and the
            // NameIndexes entry for this name.
            CommentMark markStart = new CommentMark(GetOrCreateParagraph().Document, commentId);
            markStart.Type = CommentMarkType.CommentStart;
            CommentMark markEnd = new CommentMark(GetOrCreateParagraph().Document, commentId);
            markEnd.Type = CommentMarkType.CommentEnd;
            if (parentName != null)
            {
                // A parent link is stored by name, so the parent can collect this reply later when
                // it is imported.
                AttributeValues.Add(commentName, parentName);
            }
            NameIndexes.Add(commentName, commentId);
            if (!IsBookmarkNode(node))
            {
                BookmarkStart bookmarkStart = new BookmarkStart(GetOrCreateParagraph().Document, commentName);
                GetOrCreateParagraph().Items.Add(bookmarkStart);
            }

            // Appending the start mark at Items.Count makes startIndex its position. Children then
            // append after it, and endIndex becomes the end mark's position. Example: with 3
            // items, startIndex is 3. If the children add 2 items, endIndex is 6.
            int startIndex = GetOrCreateParagraph().Items.Count;
            GetOrCreateParagraph().Items.Insert(startIndex, markStart);
            if (node.HasChildNodes)
            {
                ProcessNodes(node.ChildNodes);
            }
            int endIndex = GetOrCreateParagraph().Items.Count;
            GetOrCreateParagraph().Items.Insert(endIndex, markEnd);

            // The Comment is appended immediately after the end mark. The second branch below
            // relies on this layout.
            Comment comment = GetOrCreateParagraph().AppendComment(commentText);
            comment.Format.CommentId = commentId;
            if (!IsBookmarkNode(node))
            {
                BookmarkEnd bookmarkEnd = new BookmarkEnd(GetOrCreateParagraph().Document, commentName);
                GetOrCreateParagraph().Items.Add(bookmarkEnd);
            }
            if (!string.IsNullOrEmpty(author))
            {
                comment.Format.Author = author;
            }
            if (!string.IsNullOrEmpty(dateText)
                && DateTime.TryParse(dateText, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.AdjustToUniversal, out date))
            {
                comment.Format.DateTime = date;
            }
            comment.CommentMarkStart = markStart;
            comment.CommentMarkEnd = markEnd;

            // Copies the content between the two marks into the comment. In the example above,
            // positions 4 and 5 are copied, and nested CommentMarks are skipped.
            for (int i = startIndex + 1; i < endIndex; i++)
            {
                if (!(GetOrCreateParagraph().ChildObjects[i] is CommentMark))
                {
                    comment.Items.Add(GetOrCreateParagraph().ChildObjects[i]);
                }
            }

            // Collects replies imported before this parent: names whose stored parent is this
            // comment are resolved to ids, and the matching Comments in the paragraph are
            // attached.
            foreach (string name in AttributeValues.Keys)
            {
                if (AttributeValues[name] == commentName)
                {
                    int replyId = NameIndexes[name];
                    foreach (DocumentObject child in GetOrCreateParagraph().ChildObjects)
                    {
                        Comment reply = child as Comment;
                        if (reply != null && reply.Format.CommentId == replyId)
                        {
                            comment.ReplyCommentItems.clc(reply);
                        }
                    }
                }
            }

            if (comment.ReplyCommentItems.Count > 0)
            {
                // The id of the last attached reply is passed to WrapCommentWithBookmark together
                // with the comment name.
                int lastReplyId = comment.ReplyCommentItems[comment.ReplyCommentItems.Count - 1].Format.CommentId;
                WrapCommentWithBookmark(comment, lastReplyId, commentName);
            }
            return;
        }

        // A name that is already registered means more content belongs to an existing comment.
        // lastIndex marks where the new content begins.
        if (NameIndexes.ContainsKey(commentName))
        {
            Comment target = null;
            int targetIndex = 0;
            int lastIndex = GetOrCreateParagraph().Items.Count - 1;
            ProcessNodes(node.ChildNodes);
            for (int i = 0; i < GetOrCreateParagraph().Items.Count; i++)
            {
                Comment item = GetOrCreateParagraph().Items[i] as Comment;
                if (item != null && item.Format.CommentId == NameIndexes[commentName])
                {
                    target = item;
                    targetIndex = i;
                    break;
                }
            }
            if (parentName != null)
            {
                return;
            }
            // Only new content items are moved. Marks, bookmarks and comments stay where they are.
            for (int i = lastIndex + 1; i < GetOrCreateParagraph().Items.Count; i++)
            {
                DocumentObject child = GetOrCreateParagraph().ChildObjects[i];
                if (child is CommentMark || child is BookmarkStart || child is BookmarkEnd || child is Comment)
                {
                    continue;
                }
                target.Items.Add(GetOrCreateParagraph().ChildObjects[i]);
                ParagraphBase moved = GetOrCreateParagraph().ChildObjects[i] as ParagraphBase;
                GetOrCreateParagraph().Items.Remove(moved);
                // In the layout built above, the item just before the Comment is its end mark, so
                // inserting at targetIndex - 1 places the content inside the marked range.
                // Incrementing targetIndex keeps it pointing at the Comment. Because one item is
                // removed and one inserted, the next unmoved item lands at i + 1.
                GetOrCreateParagraph().Items.Insert(targetIndex - 1, moved);
                targetIndex++;
            }
            return;
        }

        // With children but no usable comment data, the content is imported as plain content and
        // no comment is created.
        if (node.ChildNodes.Count != 0)
        {
            ProcessNodes(node.ChildNodes);
            return;
        }

        // Empty comment: a Comment between optional bookmarks with no CommentMarks. Its id is not
        // added to NameIndexes.
        int emptyCommentId = UniqueIdAllocator.ThreadRandom().Next();
        if (parentName != null)
        {
            AttributeValues.Add(commentName, parentName);
        }
        if (!IsBookmarkNode(node))
        {
            BookmarkStart emptyStart = new BookmarkStart(GetOrCreateParagraph().Document, commentName);
            GetOrCreateParagraph().Items.Add(emptyStart);
        }
        Comment emptyComment = GetOrCreateParagraph().AppendComment(commentText);
        emptyComment.Format.CommentId = emptyCommentId;
        if (!string.IsNullOrEmpty(author))
        {
            emptyComment.Format.Author = author;
        }
        if (!string.IsNullOrEmpty(dateText)
            && DateTime.TryParse(dateText, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.AdjustToUniversal, out date))
        {
            emptyComment.Format.DateTime = date;
        }
        if (!IsBookmarkNode(node))
        {
            BookmarkEnd emptyEnd = new BookmarkEnd(GetOrCreateParagraph().Document, commentName);
            GetOrCreateParagraph().Items.Add(emptyEnd);
        }
        if (string.IsNullOrEmpty(parentName))
        {
            return;
        }

        // A reply is attached to the first Comment in the paragraph whose id matches the parent's
        // registered id. The search then stops.
        int parentId = NameIndexes[parentName];
        foreach (DocumentObject child in GetOrCreateParagraph().ChildObjects)
        {
            Comment parent = child as Comment;
            if (parent != null && parent.Format.CommentId == parentId)
            {
                parent.ReplyCommentItems.clc(emptyComment);
                break;
            }
        }
    }
}
