internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Handles one comment mark. A start mark finds the matching comment, writes its elements and
    /// attributes, and records its data and open state in the shared collections. An end mark
    /// closes what the start left open, so marks must arrive in document order.
    /// </summary>
    private void WriteCommentMark(WelriTec.Documents.CommentMark commentMark)
    {
        if (commentMark.Type == WelriTec.Documents.CommentMarkType.CommentStart)
        {
            // Only the first comment with a matching id is written, because the return at the end
            // of the loop body ends the search. If no comment matches, nothing is written.
            foreach (WelriTec.Fields.Comment comment in commentMark.Document.Comments)
            {
                if (comment.Format.CommentId != commentMark.CommentId)
                {
                    continue;
                }
                // A non-null text from GetCommentText becomes the range name. Otherwise a name is
                // built from a generated number.
                string commentText = GetCommentText(commentMark.CommentId);
                string rangeName;
                if (commentText != null)
                {
                    rangeName = commentText;
                }
                else
                {
                    rangeName = WelriTec.BookmarkStart.b("", 7) + spr9549.hoa().Next().ToString();
                }
                // This call must run before parentName is read below. It registers this comment's
                // replies in commentNames under rangeName, so later calls for those replies find
                // their parent name.
                WriteCommentBody(comment, rangeName);
                string parentName;
                // A reply was registered earlier by WriteCommentBody with its parent's range name.
                // A top-level comment gets an empty parent name.
                if (commentNames.ContainsKey(comment))
                {
                    parentName = commentNames[comment];
                }
                else
                {
                    parentName = string.Empty;
                }
                // A reply must not reuse its parent's name, so a fresh generated name replaces it
                // when the two match. The replies already registered keep the earlier rangeName.
                if (parentName == rangeName)
                {
                    rangeName = WelriTec.BookmarkStart.b("", 7) + spr9549.hoa().Next().ToString();
                }
                // The extra wrapping elements are written only when the document's
                // HTMLSentenceIdentifier flag is set and the id is marked but not standalone.
                if (document.HTMLSentenceIdentifier && !IsCommentIdStandalone(commentMark.CommentId) && IsCommentIdMarked(commentMark.CommentId))
                {
                    // Once bookmarkElementOpen is set, this outer element is not opened again from
                    // here, and it is only opened for a top-level comment, one with an empty
                    // parent name.
                    if (!bookmarkElementOpen && parentName == string.Empty)
                    {
                        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 7));
                        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
                        bookmarkElementOpen = true;
                    }
                    // The current elementOpen is pushed onto elementStates before the nested
                    // element opens. CloseCommentRange pops it back when the matching bookmark end
                    // closes that element.
                    if (commentText != null && !openBookmarks.Contains(commentText))
                    {
                        elementStates.Push(elementOpen);
                        elementOpen = true;
                        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 7));
                        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), commentText);
                    }
                }
                // Writes end elements for bookmarks and comment ranges that end right after this
                // comment's start in the current paragraph, before the new element opens.
                CloseCommentRange(commentMark.CommentId.ToString());
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 7));
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
                // Adding the id string here lets the end mark, or CloseCommentRange, find and
                // close this element later.
                openBookmarks.Add(commentMark.CommentId.ToString());
                // For a standalone top-level comment, commentRangeOpen and currentCommentId record
                // the open range. The end mark with the same id clears the flag.
                if (document.HTMLSentenceIdentifier && IsCommentIdStandalone(commentMark.CommentId) && parentName == string.Empty)
                {
                    xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
                    commentRangeOpen = true;
                    currentCommentId = commentMark.CommentId;
                }
                string text = GetObjectsText(comment.ChildObjects);
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), text);
                string author;
                // The author falls back from the comment's own author to the document's built-in
                // Author property. It becomes empty when there are no built-in properties.
                if (!string.IsNullOrEmpty(comment.Format.Author))
                {
                    author = comment.Format.Author;
                }
                else if (document.BuiltinDocumentProperties != null)
                {
                    author = document.BuiltinDocumentProperties.Author;
                }
                else
                {
                    author = string.Empty;
                }
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), author);
                // The "o" round-trip format with invariant culture gives an ISO 8601 style string
                // that does not depend on the current culture.
                string date = comment.Format.DateTime.ToString("o", System.Globalization.CultureInfo.InvariantCulture);
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), date);
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), rangeName);
                if (parentName != string.Empty)
                {
                    xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 7), parentName);
                }
                // The values are stored as text, author, date, range name, parent name, and
                // WriteStoredComment reads them back by these indexes. Dictionary.Add throws if
                // the same id is started twice.
                commentData.Add(commentMark.CommentId, new string[] { text, author, date, rangeName, parentName });
                openCommentIds.Add(commentMark.CommentId);
                return;
            }
        }
        else if (commentMark.Type == WelriTec.Documents.CommentMarkType.CommentEnd)
        {
            // An end element is written only if an element is still recorded as open for this id,
            // which keeps start and end elements balanced.
            if (openBookmarks.Contains(commentMark.CommentId.ToString()))
            {
                xmlWriter.WriteEndElement();
                openBookmarks.Remove(commentMark.CommentId.ToString());
            }
            if (commentMark.CommentId == currentCommentId)
            {
                commentRangeOpen = false;
            }
            if (openCommentIds.Contains(commentMark.CommentId))
            {
                openCommentIds.Remove(commentMark.CommentId);
            }
        }
    }

    /// <summary>
    /// Finds the first bookmark start with this name, or the comment start with this id, in the
    /// current paragraph. It then walks the items that follow and writes end elements for open
    /// bookmarks and comment ranges, stopping at the first item that is not a bookmark, comment
    /// mark or comment.
    /// </summary>
    private void CloseCommentRange(string name)
    {
        WelriTec.Collections.ParagraphItemCollection items = currentParagraph.Items;
        // If nothing matches, startIndex stays 0 and the scan begins at the paragraph's second
        // item.
        int startIndex = 0;
        for (int i = 0; i < currentParagraph.Items.Count; i++)
        {
            if (items[i] is WelriTec.BookmarkStart bookmarkStart && bookmarkStart.Name == name)
            {
                startIndex = i;
                break;
            }
            if (items[i] is WelriTec.Documents.CommentMark mark && mark.Type == WelriTec.Documents.CommentMarkType.CommentStart && mark.CommentId.ToString() == name)
            {
                startIndex = i;
                break;
            }
        }
        for (int j = startIndex + 1; j < items.Count; j++)
        {
            // Bookmark ends with the excluded name are not closed here. They fall through to the
            // later type checks and are passed over.
            if (items[j] is WelriTec.BookmarkEnd end && end.Name != WelriTec.BookmarkStart.b("", 15))
            {
                if (openBookmarks.Contains(end.Name))
                {
                    openBookmarks.Remove(end.Name);
                    // The end element is written only when elementOpen is set. The saved state is
                    // popped first, and an empty stack resets the flag to false.
                    if (elementOpen)
                    {
                        if (elementStates.Count > 0)
                        {
                            elementOpen = elementStates.Pop();
                        }
                        else
                        {
                            elementOpen = false;
                        }
                        xmlWriter.WriteEndElement();
                    }
                }
                continue;
            }
            if (items[j] is WelriTec.Documents.CommentMark endMark && endMark.Type == WelriTec.Documents.CommentMarkType.CommentEnd)
            {
                if (openBookmarks.Contains(endMark.CommentId.ToString()))
                {
                    openBookmarks.Remove(endMark.CommentId.ToString());
                    xmlWriter.WriteEndElement();
                }
                continue;
            }
            // Bookmark starts, comment starts, other bookmark ends and comment objects are passed
            // over without writing anything. This lets a run of adjacent markers be handled as one
            // group.
            if (items[j] is WelriTec.BookmarkStart)
            {
                continue;
            }
            if (items[j] is WelriTec.Documents.CommentMark startMark && startMark.Type == WelriTec.Documents.CommentMarkType.CommentStart)
            {
                continue;
            }
            if (items[j] is WelriTec.BookmarkEnd || items[j] is WelriTec.Fields.Comment)
            {
                continue;
            }
            // Any other item, such as text, ends the scan. Ends that come after it are left for
            // their own marks.
            break;
        }
    }

    /// <summary>
    /// Writes one comment element with text, author, date, name and, for a reply, the parent name.
    /// If the comment sits directly between a bookmark start and a bookmark end, an outer element
    /// carrying that bookmark's name wraps it.
    /// </summary>
    private void WriteComment(WelriTec.Fields.Comment comment)
    {
        string parentName;
        if (commentNames.ContainsKey(comment))
        {
            parentName = commentNames[comment];
        }
        else
        {
            parentName = string.Empty;
        }
        WelriTec.Collections.ParagraphItemCollection items = currentParagraph.Items;
        int commentIndex = -1;
        bool hasBookmark = false;
        // The comparison is by reference, so it finds this exact comment object.
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] is WelriTec.Fields.Comment && items[i] == comment)
            {
                commentIndex = i;
                break;
            }
        }
        string bookmarkName;
        // Example: items [BookmarkStart "x", comment, BookmarkEnd] give index 1, and the name "x"
        // is reused. The check reads the neighbours on both sides of the comment.
        if (items[commentIndex - 1] is WelriTec.BookmarkStart && items[commentIndex + 1] is WelriTec.BookmarkEnd)
        {
            bookmarkName = (items[commentIndex - 1] as WelriTec.BookmarkStart).Name;
            hasBookmark = true;
        }
        else
        {
            bookmarkName = WelriTec.BookmarkStart.b("", 10) + spr9549.hoa().Next().ToString();
        }
        // The outer element opened here is closed last, after the comment element, so the nesting
        // stays balanced.
        if (hasBookmark)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 10));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), bookmarkName);
        }
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 10));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
        string text = GetObjectsText(comment.ChildObjects);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), text);
        string author;
        if (!string.IsNullOrEmpty(comment.Format.Author))
        {
            author = comment.Format.Author;
        }
        else if (document.BuiltinDocumentProperties != null)
        {
            author = document.BuiltinDocumentProperties.Author;
        }
        else
        {
            author = string.Empty;
        }
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), author);
        string value = comment.Format.DateTime.ToString("o", System.Globalization.CultureInfo.InvariantCulture);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), value);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), bookmarkName);
        if (parentName != string.Empty)
        {
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), parentName);
        }
        xmlWriter.WriteEndElement();
        if (hasBookmark)
        {
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes an element again from the values WriteCommentMark stored for this id, without reading
    /// the comment itself. An id that was never started writes nothing, and this method leaves its
    /// element open.
    /// </summary>
    private void WriteStoredComment(int commentId)
    {
        if (commentData.ContainsKey(commentId))
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 15));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 15), WelriTec.BookmarkStart.b("", 15));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 15), commentData[commentId][0]);
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 15), commentData[commentId][1]);
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 15), commentData[commentId][2]);
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 15), commentData[commentId][3]);
            // Index 4 holds the parent name. An empty value means a top-level comment, so no
            // parent attribute is written.
            if (!string.IsNullOrEmpty(commentData[commentId][4]))
            {
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 15), commentData[commentId][4]);
            }
        }
    }

    /// <summary>
    /// Walks the reply tree depth first and maps every reply, at any depth, to the given name. Each
    /// guard below returns with no change: a null comment, no replies, an empty name, or no name
    /// map.
    /// </summary>
    private void WriteCommentBody(WelriTec.Fields.Comment comment, string name)
    {
        if (comment == null)
        {
            return;
        }
        if (comment.ReplyCommentItems.Count <= 0)
        {
            return;
        }
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        if (commentNames == null)
        {
            return;
        }
        int num = 0;
        int count = comment.ReplyCommentItems.Count;
        while (num < count)
        {
            // Reply items that are not comments are skipped.
            if (!(comment.ReplyCommentItems[num] is WelriTec.Fields.Comment reply))
            {
                num++;
                continue;
            }
            // The whole walk stops at the first reply that already has a name, so no reply is
            // mapped twice. Later siblings in this call are not visited.
            if (commentNames.ContainsKey(reply))
            {
                return;
            }
            commentNames.Add(reply, name);
            // The recursion passes the same name down, so nested replies share the top comment's
            // name rather than their direct parent's.
            WriteCommentBody(reply, name);
            num++;
        }
    }
}
