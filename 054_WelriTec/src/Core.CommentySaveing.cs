/*
 * Serializes comments into the package in two phases: while the main body is written, WriteComment
 * and WriteCommentReference emit comment anchors and fill shared dictionaries keyed by string ids,
 * and afterwards WriteCommentsPart and WriteCommentsExtendedPart turn those dictionaries into
 * their own archive entries. Ids come either from commentNames or from NextSequence, and the id
 * written at an anchor is the same key later used for the comment's own element. Each part method
 * points the shared writer and namespaceMap fields at a fresh MemoryStream, so it must run only
 * after body writing through the previous writer is done. The fields commentsAdded,
 * EmitProperties, hasStyles and currentComment carry state to other members of the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
    #region comment Operate

    /// <summary>
    /// Writes the reference to a comment and registers the comment under its id.
    /// </summary>
    /// <param name="comment"></param>
    private void WriteComment(WelriTec.Fields.Comment comment)
    {
        const int namespaceIndex = 18;
        string id = null;
        // An id already known for this CommentId in commentNames is reused; otherwise a fresh
        // number from NextSequence is taken, e.g. a sequence value of 5 gives the id "5".
        if (commentNames != null && commentNames.ContainsKey(comment.Format.CommentId))
        {
            id = commentNames[comment.Format.CommentId];
        }
        else
        {
            int tempId = NextSequence();
            id = tempId.ToString();
        }
        // Registering under the id is what lets WriteCommentsPart later find the comment and write
        // it with the same key.
        GetCommentsByName().Add(id, comment);
        // Set on every registration, whichever branch produced the id.
        commentsAdded = true;
        // With AppendItems the commented content is written here, before the reference calls
        // below, so it comes ahead of the reference in the output.
        if (comment.AppendItems)
        {
            this.WriteCommentBody(comment, id);
        }
        // The same key is used for all five calls; the reference carries the id chosen above.
        this.writer.aexu(BookmarkStart.b("", namespaceIndex), namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexu(BookmarkStart.b("", namespaceIndex), namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexr(BookmarkStart.b("", namespaceIndex), namespaceMap[BookmarkStart.b("", namespaceIndex)], id);
        this.writer.aexs();
        this.writer.aexs();
    }

    /// <summary>
    /// Writes the commented content of a comment.
    /// </summary>
    /// <param name="comment"></param>
    /// <param name="rid"></param>
    private void WriteCommentBody(WelriTec.Fields.Comment comment, string rid)
    {
        // Index 8 is used only for the two calls in the BodyPart branch; the range markers use
        // their own indices.
        int namespaceIndex = 8;
        // A BodyPart takes priority and its branch returns early, so Items is not looked at when
        // BodyPart is set.
        if (comment.BodyPart != null)
        {
            // This aexs call comes before the range start, ahead of the body regions.
            this.writer.aexs();
            WriteTextElement(rid);
            // The false flag here differs from the true passed by WriteCommentElement for the same
            // kind of call.
            WriteBodyRegions(comment.BodyPart.BodyItems, false);
            WriteIdElement(rid);
            this.writer.aexu(BookmarkStart.b("", namespaceIndex), namespaceMap[BookmarkStart.b("", namespaceIndex)]);
            this.writer.aexu(BookmarkStart.b("", namespaceIndex), namespaceMap[BookmarkStart.b("", namespaceIndex)]);
            // Uses comment.OwnerParagraph, so this branch needs an owner paragraph as well as a
            // body part.
            WriteParagraphFormat(comment.OwnerParagraph.Format, comment.OwnerParagraph);
            this.writer.aexs();
            return;
        }
        // With no BodyPart and an empty Items list nothing is written, not even the range markers.
        if (comment.Items.Count > 0)
        {
            WriteTextElement(rid);
            WriteParagraphItems(comment.Items);
            WriteIdElement(rid);
        }
    }

    /// <summary>
    /// Writes the element that opens a comment range.
    /// </summary>
    /// <param name="rid"></param>
    private void WriteTextElement(string rid)
    {
        // Index 0 for the range start; WriteIdElement uses 7 for the range end, so the two differ
        // only in that key.
        int NamespaceIndex = 0;
        this.writer.aexu(BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        this.writer.aexr(BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)], rid);
        this.writer.aexs();
    }

    /// <summary>
    /// Writes the element that closes a comment range.
    /// </summary>
    /// <param name="rid"></param>
    private void WriteIdElement(string rid)
    {
        // Pairs with WriteTextElement; callers pass the same rid to both so the range start and
        // end match.
        int NamespaceIndex = 7;
        this.writer.aexu(BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        this.writer.aexr(BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)], rid);
        this.writer.aexs();
    }

    /// <summary>
    /// Saves the comments part.
    /// </summary>
    private void WriteCommentsPart()
    {
        int namespaceIndex = 2;
        // Replaces the shared namespaceMap, so later calls in this writer see the map for this
        // part, not the body's.
        namespaceMap = document.DocxNameSpace.xij()[BookmarkStart.b("", namespaceIndex)];
        MemoryStream msCommentStream = new MemoryStream();
        // The writer field is swapped to a new stream, so anything still writing through the old
        // writer must be finished first.
        writer = CreateWriter(msCommentStream);
        this.writer.aext(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
        // The extra call runs only when GetWordVersion() is 15 or more; that same check gates
        // WriteCommentsExtendedPart.
        if (document.GetWordVersion() >= 15)
        {
            this.writer.aexs(BookmarkStart.b("", namespaceIndex), BookmarkStart.b("", namespaceIndex), null, namespaceMap[BookmarkStart.b("", namespaceIndex)]);
            // EmitProperties stays true only for the loop below and is reset right after it.
            EmitProperties = true;
        }

        foreach (string key in GetCommentsByName().Keys)
        {
            // currentComment is set before each element is written so other members can see which
            // comment is in progress, and it is cleared after the loop.
            WelriTec.Fields.Comment comment = GetCommentsByName()[key];
            currentComment = comment;
            WriteCommentElement(comment, key);
        }
        EmitProperties = false;
        currentComment = null;
        this.writer.aexs();
        // The stream is handed to the archive only after aexw, so the entry gets the finished
        // part.
        this.writer.aexw();
        archive.AddEntry(BookmarkStart.b("", namespaceIndex), msCommentStream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Stores a comment with its id, author, date, initials and body.
    /// </summary>
    /// <param name="comment"></param>
    /// <param name="id"></param>
    internal void WriteCommentElement(WelriTec.Fields.Comment comment, string id)
    {
        int NamespaceIndex = 0;
        writer.aext(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)], id);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)], comment.Format.Author);
        // The DateTime is formatted with a fixed string and a suffix is appended before it is
        // written.
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)], comment.Format.DateTime.ToString(BookmarkStart.b("", NamespaceIndex)) + BookmarkStart.b("", NamespaceIndex));
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)], comment.Format.Initial);
        // Each body region of the comment is written in order with the flag true.
        for (int i = 0; i < comment.Body.Items.Count; i++)
        {
            WriteBodyRegion(comment.Body.Items[i], true);
        }
        writer.aexs();
    }

    /// <summary>
    /// Writes the start or end mark of a comment range.
    /// </summary>
    /// <param name="mark"></param>
    private void WriteCommentReference(WelriTec.Documents.CommentMark mark)
    {
        string id = null;
        // A start mark gets a new id every time: the old CommentId goes into
        // UniqueIdAllocator.FreeIds, and the new number is stored in GetTextByIndex under that
        // CommentId.
        if (mark.Type == WelriTec.Documents.CommentMarkType.CommentStart)
        {
            UniqueIdAllocator.FreeIds.Add(mark.CommentId);
            int tempId = NextSequence();
            id = tempId.ToString();
            GetTextByIndex().Add(mark.CommentId, id);
            WriteTextElement(id);
            return;
        }
        // An end mark looks its id up in commentNames; when no entry exists for the CommentId, no
        // end element is written.
        if (commentNames != null && commentNames.ContainsKey(mark.CommentId))
        {
            id = commentNames[mark.CommentId];
            WriteIdElement(id);
        }
    }

    /// <summary>
    /// Saves the extended comments part that links replies to their parent comments.
    /// </summary>
    private void WriteCommentsExtendedPart()
    {
        int NamespaceIndex = 13;
        // Nothing is written for a version below 15 or when GetCommentTexts is empty, so the
        // archive gets no entry for this part.
        if (document.GetWordVersion() < 15)
        {
            return;
        }
        if (GetCommentTexts().Count <= 0)
        {
            return;
        }
        // hasStyles is set only once both checks pass.
        hasStyles = true;
        namespaceMap = document.DocxNameSpace.xij()[BookmarkStart.b("", NamespaceIndex)];
        MemoryStream msCommentsExtendedStream = new MemoryStream();
        writer = CreateWriter(msCommentsExtendedStream);
        writer.aext(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), null, namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
        // parentIds builds up across the whole loop: each comment's replies are mapped to its
        // paraId before later comments are reached.
        Dictionary<WelriTec.Fields.Comment, string> parentIds = new Dictionary<WelriTec.Fields.Comment, string>();
        foreach (WelriTec.Fields.Comment comment in GetCommentTexts().Keys)
        {
            string paraId = GetCommentTexts()[comment];
            // Whether a reply gets a parent id depends on the order GetCommentTexts yields: if
            // comment A with paraId "p1" comes before its reply B, B maps to "p1" and that parent
            // is written when B is reached; if B comes first, B gets no parent entry.
            WriteReplies(comment, paraId, parentIds);
            string parentId = parentIds.ContainsKey(comment) ? parentIds[comment] : string.Empty;
            writer.aext(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)]);
            writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)], paraId);
            if (!string.IsNullOrEmpty(parentId))
            {
                writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)], parentId);
            }
            writer.aexs(BookmarkStart.b("", NamespaceIndex), BookmarkStart.b("", NamespaceIndex), namespaceMap[BookmarkStart.b("", NamespaceIndex)], comment.MarkDone ? BookmarkStart.b("", NamespaceIndex) : BookmarkStart.b("", NamespaceIndex));
            writer.aexs();
        }
        writer.aexs();
        writer.aexw();
        archive.AddEntry(BookmarkStart.b("", NamespaceIndex), msCommentsExtendedStream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Maps every reply of a comment, also nested ones, to the paragraph id of that comment.
    /// </summary>
    /// <param name="comment"></param>
    /// <param name="paraId"></param>
    /// <param name="parentIds"></param>
    private void WriteReplies(WelriTec.Fields.Comment comment, string paraId, Dictionary<WelriTec.Fields.Comment, string> parentIds)
    {
        // Returns with nothing mapped for a null comment, no replies, an empty paraId or a null
        // dictionary.
        if (comment == null)
        {
            return;
        }
        if (comment.ReplyCommentItems.Count <= 0)
        {
            return;
        }
        if (string.IsNullOrEmpty(paraId))
        {
            return;
        }
        if (parentIds == null)
        {
            return;
        }
        int count = comment.ReplyCommentItems.Count;
        for (int i = 0; i < count; i++)
        {
            ParagraphBase item = comment.ReplyCommentItems[i];
            // Only reply items that are Comments are mapped; other ParagraphBase items are
            // skipped.
            if (!(item is WelriTec.Fields.Comment))
            {
                continue;
            }
            WelriTec.Fields.Comment reply = item as WelriTec.Fields.Comment;
            // When a reply is already in parentIds the whole call returns, so the remaining
            // replies at this level are not visited, and recursion through that reply's own
            // replies also stops.
            if (parentIds.ContainsKey(reply))
            {
                return;
            }
            parentIds.Add(reply, paraId);
            WriteReplies(reply, paraId, parentIds);
        }
    }
    #endregion
}
