/*
 * Builds one extra archive part that lists the comments in CommentOwners, and writes text ranges
 * as run markup through the shared writer and namespaceMap fields. Export assigns both of those
 * fields before it writes anything, so writing runs after Export goes to its memory stream and
 * uses its map. CollectReplies fills the reply-to-parent map that Export reads while it walks the
 * comments. WriteParagraph and SplitSegments write run elements and pass the text to WriteText,
 * which cuts it at control characters. WriteParagraph can also change the document model: it
 * splits a text range at its first carriage return into a new following paragraph.
 */
using System.Collections.Generic;
using System.IO;
using WelriTec.Documents;

internal partial class DocumentExporter : System.IDisposable {
    /// <summary>
    /// Writes nothing unless the document's compatibility version is at least 15 and CommentOwners
    /// has at least one entry. CommentOwners is called again for each key inside the loop, so it
    /// has to keep returning the same mapping for the whole export.
    /// </summary>
    private void Export() {
        if (this.document.GetCompatibilityVersion() < 15)
            return;
        if (CommentOwners().Count <= 0)
            return;
        // Set only after both guards pass, so an early return leaves hasSettings unchanged.
        this.hasSettings = true;
        // Replaces the shared namespaceMap field, so any writing done after this point uses this
        // map.
        this.namespaceMap = this.document.DocxNameSpace.GetNamespaceMaps()[WelriTec.BookmarkStart.DecodeString("ᜀᜁᜂᜃᜁᜄᜂ᜕ᜆᜇᜁᜅᜂ᜔ᜃᜆᜇᜄ᜕ᜄ᜕ᜅᜄᜆᜇᜂ᜔ᜈᜂᜇᜏᜑ᜔ᜑᜎᜆᜄᜐ", 11)];
        // The part is built fully in memory and only handed to the archive once the root element
        // and the document are closed.
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        this.writer = this.CreateWriter((System.IO.Stream)memoryStream);
        this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        // Each root attribute gets its prefix and name from the call, with a null namespace
        // argument, and its value from the same namespaceMap entry.
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜊᜅ᜔ᜃᜂᜈᜎ᜔ᜄᜅᜄ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜉᜇᜍ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜀᜈᜌ᜔ᜇᜋᜇ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜋᜇᜒᜌ᜔ᜈᜅᜏᜂᜈ᜔ᜇᜒᜅᜃᜆᜓ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜂ᜔ᜑᜈ᜕ᜄᜂᜇᜒᜄᜐᜇᜒᜆ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜑᜎᜇᜒ᜔ᜉᜆᜒ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜆᜅᜃᜎᜒᜈ᜔ᜄᜅ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜑᜎᜇᜒᜧ᜔ᜄᜅᜋ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜆᜅᜃᜎᜒᜈ᜔ᜄᜅ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜆᜅᜃᜎᜒᜈ᜔ᜄᜅ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜆᜅᜃᜎᜒᜈ᜔ᜄᜅ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜆᜅᜃᜎᜒᜈ᜔ᜄᜅ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜆᜅᜃᜎᜒᜈ᜔ᜄᜅ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜆᜅᜃᜎᜒᜈ᜔ᜄᜅ", 11), (string)null, this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
        // Maps a reply comment to the owner string of the comment whose reply chain reached it; it
        // fills up as the loop runs.
        Dictionary<WelriTec.Fields.Comment, string> dictionary = new Dictionary<WelriTec.Fields.Comment, string>();
        using (Dictionary<WelriTec.Fields.Comment, string>.KeyCollection.Enumerator enumerator = CommentOwners().Keys.GetEnumerator()) {
            while (enumerator.MoveNext()) {
                WelriTec.Fields.Comment key = enumerator.Current;
                string str1 = CommentOwners()[key];
                // Registers every nested reply of this comment under this comment's owner string
                // before the element is written, so replies visited later find their parent here.
                this.CollectReplies(key, str1, dictionary);
                string str2;
                // A comment gets a parent value only if the reply chain of an earlier-visited
                // comment reached it. If a reply is visited before its parent, the parent
                // attribute is left out.
                if (!dictionary.ContainsKey(key))
                    str2 = string.Empty;
                else
                    str2 = dictionary[key];
                this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜑᜎᜍ᜔ᜑᜎᜒᜆᜄᜐ", 11), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)]);
                this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜋᜅᜎᜓ", 11), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)], str1);
                // Top-level comments, and replies whose parent was not yet visited, leave out the
                // parent attribute because str2 is empty.
                if (!string.IsNullOrEmpty(str2))
                    this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜒᜇᜏ᜗", 11), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)], str2);
                // The last attribute's value is one of two fixed strings, chosen by MarkDone.
                this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11), WelriTec.BookmarkStart.DecodeString("ᜑᜎᜍ᜔ᜑᜎᜒᜆᜄᜐ", 11), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜆᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 11)], key.MarkDone ? WelriTec.BookmarkStart.DecodeString("ᜥᜒᜇ᜕ᜐᜍᜧ᜕ᜈ", 11) : WelriTec.BookmarkStart.DecodeString("ᜥᜒᜇ᜕ᜐᜍᜧ᜔ᜈ", 11));
                this.writer.WriteEndElement();
            }
        }
        // Closes the root element opened before the loop. The end-document call then closes
        // anything still open.
        this.writer.WriteEndElement();
        this.writer.WriteEndDocument();
        // The whole memory stream is added as one archive part with the archive file attribute.
        this.archive.AddPart(WelriTec.BookmarkStart.DecodeString("ᜩᜂ᜔ᜑᜈ᜕ᜄᜒᜆ᜔ᜃᜎ᜔ᜀᜏ᜔ᜐᜋᜓ᜕ᜀᜈ᜔ᜇᜈᜈᜐᜆᜋ᜕ᜄᜂᜇᜂᜃᜎᜒ᜔ᜈ᜔ᜄᜅᜢᜋ᜕ᜀᜏ᜔ᜐᜋ᜔ᜃᜎᜄᜓᜁ᜔ᜄᜅ", 11), (Stream)memoryStream, false, FileAttributes.Archive);
    }
    /// <summary>
    /// Records every comment reachable through ReplyCommentItems, at any depth, under the same
    /// parentId, not under its direct parent. For example, if A has replies B and C, and B has
    /// reply D, a call with (A, "1") adds B→"1", D→"1", C→"1" in that order.
    /// </summary>
    private void CollectReplies(WelriTec.Fields.Comment comment, string parentId, Dictionary<WelriTec.Fields.Comment, string> parents) {
        // It does nothing for a null comment, a comment with no replies, an empty parentId or a
        // null map.
        if (comment == null)
            return;
        if (comment.ReplyCommentItems.Count <= 0)
            return;
        if (string.IsNullOrEmpty(parentId))
            return;
        if (parents == null)
            return;
        // Count is read once before the loop, so items added to ReplyCommentItems during the walk
        // are not visited.
        int index = 0;
        int count = comment.ReplyCommentItems.Count;
        for (; index < count; ++index) {
            WelriTec.Fields.Comment replyCommentItem = comment.ReplyCommentItems[index] as WelriTec.Fields.Comment;
            if (replyCommentItem == null)
                continue;
            // A reply that is already in the map ends the scan of this whole level, including the
            // siblings after it. This check also stops the recursion if the reply graph loops back
            // on itself.
            if (parents.ContainsKey(replyCommentItem))
                return;
            parents.Add(replyCommentItem, parentId);
            // It recurses depth first, so a reply's own replies are added before its next sibling.
            this.CollectReplies(replyCommentItem, parentId, parents);
        }
    }
    /// <summary>
    /// Handles only text ranges. A range is skipped if it is empty, if it is inside a hyperlink
    /// field, or if the item two places before it is a file-name field.
    /// </summary>
    private void WriteParagraph(WelriTec.Fields.ParagraphBase item) {
        if (!(item is WelriTec.Fields.TextRange))
            return;
        if (item.PreviousSibling != null && item.PreviousSibling.PreviousSibling != null) {
            WelriTec.Fields.Field previousSibling = item.PreviousSibling.PreviousSibling as WelriTec.Fields.Field;
            if (previousSibling != null && previousSibling.Type == WelriTec.FieldType.FieldFileName)
                return;
        }
        if (this.HasHyperlinkField(item))
            return;
        WelriTec.Fields.TextRange target = item as WelriTec.Fields.TextRange;
        if (string.IsNullOrEmpty(target.Text))
            return;
        // The footnote or comment that owns the range's text body decides how the special marker
        // texts below are written. Both stay null when the paragraph or its body is missing.
        WelriTec.Fields.Footnote footnote = null;
        WelriTec.Fields.Comment comment = null;
        if (target.OwnerParagraph != null && target.OwnerParagraph.OwnerTextBody != null) {
            footnote = target.OwnerParagraph.OwnerTextBody.Owner as WelriTec.Fields.Footnote;
            comment = target.OwnerParagraph.OwnerTextBody.Owner as WelriTec.Fields.Comment;
        }
        if (footnote != null && target.Text == "\u0002") {
            this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17), WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17)]);
            this.WriteCharacterFormat2(target.CharacterFormat);
            if (footnote.FootnoteType == WelriTec.FootnoteType.Endnote) {
                this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜧᜃ᜕ᜈ᜵᜕ᜈ", 17), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17)]);
                this.writer.WriteEndElement();
            }
            else {
                this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜧᜃ᜕ᜈ᜵᜕ᜈ", 17), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17)]);
                this.writer.WriteEndElement();
            }
            this.writer.WriteEndElement();
            return;
        }
        if (footnote == null && target.Text == "\u0002") {
            this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17), WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17)]);
            this.WriteCharacterFormat2(target.CharacterFormat);
            this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜧᜃ᜕ᜈ᜵᜕ᜈ", 17), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17)]);
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
            return;
        }
        if (comment != null && target.Text == "\u0005") {
            this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17), WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17)]);
            this.WriteCharacterFormat2(target.CharacterFormat);
            this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜧᜃ᜕ᜈ᜵᜕ᜈ", 17), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17)]);
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
            return;
        }
        // Only the first \r after newline normalisation is handled here. The remainder keeps any
        // further \r and goes into the new paragraph.
        string A_2 = this.NormalizeNewlines(target.Text);
        int num = A_2.IndexOf('\r');
        // With no \r, the whole normalised text becomes one run; WriteText still splits it at tabs
        // and other control characters.
        if (num == -1) {
            this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17), WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17)]);
            this.WriteCharacterFormat2(target.CharacterFormat);
            this.WriteText(A_2, target.CharacterFormat.IsDeleteRevision);
            this.writer.WriteEndElement();
            return;
        }
        // For "ab\rcd", num is 2, s is "ab" and str is "cd". The \r itself is dropped.
        string s = A_2.Substring(0, num);
        string str = A_2.Substring(num + 1);
        this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17), WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜁᜁᜂᜃᜁᜄᜂ᜕ᜆᜀᜂᜁ᜔", 17)]);
        this.WriteCharacterFormat2(target.CharacterFormat);
        this.WriteText(s, target.CharacterFormat.IsDeleteRevision);
        this.writer.WriteEndElement();
        // Truncates the source range in the document, so the model now matches the part that was
        // just written.
        target.Text = s;
        // The new paragraph copies the owner's paragraph format, list format, style (when it has a
        // name) and break character format. That way the text after the \r keeps the look of the
        // paragraph it came from.
        WelriTec.Documents.Paragraph paragraph1 = new WelriTec.Documents.Paragraph(this.document);
        WelriTec.Fields.TextRange ownerBase = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)this.document);
        WelriTec.Documents.Paragraph ownerParagraph = target.OwnerParagraph;
        WelriTec.Body owner = target.OwnerParagraph.Owner as WelriTec.Body;
        paragraph1.Format.ImportContainer(ownerParagraph.Format);
        ((WelriTec.Formatting.FormatBase)paragraph1.Format).CopyFormatFrom((WelriTec.Formatting.FormatBase)ownerParagraph.Format);
        paragraph1.ListFormat.ImportContainer(ownerParagraph.ListFormat);
        if (ownerParagraph.StyleName != null)
            paragraph1.ApplyStyle(ownerParagraph.StyleName);
        paragraph1.BreakCharacterFormat.ImportContainer(ownerParagraph.BreakCharacterFormat);
        ((WelriTec.Formatting.FormatBase)paragraph1.BreakCharacterFormat).CopyFormatFrom((WelriTec.Formatting.FormatBase)ownerParagraph.BreakCharacterFormat);
        // The new paragraph goes directly after the owner paragraph inside the owner's body. That
        // owner is cast to Body, so this step needs the paragraph to be a direct child of a Body.
        int index = ownerParagraph.IndexInOwner() + 1;
        owner.ChildObjects.Insert(index, paragraph1);
        ownerBase.Text = str;
        ownerBase.CharacterFormat.ImportContainer(target.CharacterFormat);
        ((WelriTec.Formatting.FormatBase)ownerBase.CharacterFormat).CopyFormatFrom((WelriTec.Formatting.FormatBase)target.CharacterFormat);
        // The remainder becomes the first item of the new paragraph and takes the source range's
        // character format.
        paragraph1.Items.Insert(0, ownerBase);
        // Passes the new paragraph, the original paragraph and the position just after the split
        // range to MoveParagraphItems.
        this.MoveParagraphItems(paragraph1, ownerParagraph, target.IndexInOwner() + 1);
    }
    /// <summary>
    /// Writes each entry of the lines field from index 1 onward as its own paragraph. It uses the
    /// paragraph format of currentRange's owner and currentRange's character format. lines[0] is
    /// never written here.
    /// </summary>
    private void SplitSegments() {
        WelriTec.Formatting.CharacterFormat characterFormat = this.currentRange.CharacterFormat;
        Paragraph ownerParagraph = this.currentRange.OwnerParagraph;
        string item = string.Empty;
        int one = 1;
        int length = this.lines.Length;
        for (; one < length; ++one) {
            item = this.lines[one];
            // A trailing empty entry is dropped unless the paragraph text ends with "\n". For
            // lines {"a","b",""} and text not ending in "\n", only "b" is written.
            if (one == length - 1 && string.IsNullOrEmpty(item) && !ownerParagraph.Text.EndsWith("\n"))
                continue;
            // Clears both page-break flags on the source paragraph itself, not on a copy. The
            // change stays in the document model after export.
            ownerParagraph.Format.PageBreakAfter = false;
            ownerParagraph.Format.PageBreakBefore = false;
            this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 7), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 7)]);
            this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 7), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 7)]);
            this.ApplyParagraphFormat(ownerParagraph.Format, ownerParagraph);
            this.writer.WriteEndElement();
            this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 7), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 7)]);
            // Every segment reuses the same character format and deleted-revision flag from
            // currentRange.
            this.WriteCharacterFormat2(characterFormat);
            bool isDeleted = characterFormat.IsDeleteRevision;
            this.WriteText(item, isDeleted);
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
        }
    }
    /// <summary>
    /// Writes text as runs of plain content separated by one element per special character. For
    /// "a\tb" it writes section "a", one tab element, then section "b". Empty text writes nothing,
    /// and text must not be null because IndexOfAny is called on it.
    /// </summary>
    private void WriteText(string text, bool isDeleted) {
        // Only these seven characters are split out; \r and \n are not in the set and pass through
        // as ordinary text.
        char[] chArray = new char[7] {
            '\f',
            '\v',
            '\t',
            '\0',
            '\x001E',
            '\x001F',
            '\x0003'
        };
        int num = text.IndexOfAny(chArray);
        while (num != -1) {
            string str = text.Substring(0, num);
            char ch = text[num];
            // Nothing is written for the empty gap between two special characters next to each
            // other.
            if (str != string.Empty)
                this.WriteBookmarkSection(str, isDeleted);
            switch (ch) {
                case '\t':
                    this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1)]);
                    this.writer.WriteEndElement();
                    break;
                case '\v':
                    this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1)]);
                    this.writer.WriteEndElement();
                    break;
                // The form feed is the only one of these characters whose element also gets an
                // attribute.
                case '\f':
                    this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1)]);
                    this.writer.WriteAttributeString(WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1)], WelriTec.BookmarkStart.DecodeString("ᜠᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1));
                    this.writer.WriteEndElement();
                    break;
                case '\x001E':
                    this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜥᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜥᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1)]);
                    this.writer.WriteEndElement();
                    break;
                case '\x001F':
                    this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜥᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜥᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1)]);
                    this.writer.WriteEndElement();
                    break;
                case '\0':
                    this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜥᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜥᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1)]);
                    this.writer.WriteEndElement();
                    break;
                case '\x0003':
                    this.writer.WriteStartElement(WelriTec.BookmarkStart.DecodeString("ᜥᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1), this.namespaceMap[WelriTec.BookmarkStart.DecodeString("ᜥᜆᜇᜐᜈ᜔ᜋᜅ᜔ᜃᜎ᜔ᜀᜏ", 1)]);
                    this.writer.WriteEndElement();
                    break;
            }
            // The consumed prefix and the special character are cut off, and the search starts
            // again on the rest of the text.
            text = text.Substring(num + 1);
            num = text.IndexOfAny(chArray);
        }
        // Text left after the last special character, or the whole input if it has none, is
        // written as a final section.
        if (text != string.Empty)
            this.WriteBookmarkSection(text, isDeleted);
    }
}
