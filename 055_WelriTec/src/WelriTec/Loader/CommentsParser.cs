/*
 * Serializes comments as XML through the writer held in nzz, using the namespace map in odc.
 * ParseComment writes one comment element with its attributes and body. StartParseComment turns
 * range start and end marks into numbered range output. ParseCommentsFile builds the extended
 * comments part with reply parents and done flags, using CollectReplyComments to link each reply
 * to its top comment. WriteStyleOfFirstNotePara and WriteRemainingParagraphs write runs for note
 * and comment paragraphs, splitting text at breaks into extra paragraphs.
 */
namespace WelriTec.Loader {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using WelriTec.Documents;
    using WelriTec.Fields;
    using WelriTec.Formatting;

    internal partial class CommentsParser : IDisposable {

        /// <summary>
        /// parse comments
        /// </summary>
        /// <param name="comment"></param>
        internal void ParseComment(Comment comment, string guid) {
            // All attributes must be written before StartParseChildren runs, because once child
            // content is written the writer can no longer add attributes to this element.
            this.nzz.WriteStartElement(TagName.W, TagName.Comment, this.odc[TagName.W]);
            this.nzz.WriteAttributeString(TagName.W, TagName.CommentId, this.odc[TagName.W], guid);
            this.nzz.WriteAttributeString(TagName.W, TagName.CommentAuthor, this.odc[TagName.W], comment.Format.Author);
            // The date is formatted with CommentDateFormat and a literal "Z" is appended, so the
            // value is written as given and not converted to another time zone.
            this.nzz.WriteAttributeString(TagName.W, TagName.CommentDate, this.odc[TagName.W], comment.Format.DateTime.ToString(TagName.CommentDateFormat) + "Z");
            this.nzz.WriteAttributeString(TagName.W, TagName.CommentInitials, this.odc[TagName.W], comment.Format.Initial);

            for (int i = 0; i < comment.Body.Items.Count; i++) {
                this.StartParseChildren(comment.Body.Items[i], true);
            }
            this.nzz.WriteEndElement();
        }

        /// <summary>
        /// parse commentrangestart or commentrengeend.
        /// </summary>
        /// <param name="commentMark"></param>
        private void StartParseComment(CommentMark commentMark) {
            string commentStart = null;

            // A start mark records its id in CommentIdCache, gets the next index from
            // CountCommentIndex, and stores id → index in the range dictionary, so the later end
            // mark with the same id can write the same index.
            if (commentMark.Type == CommentMarkType.CommentStart) {
                CommentIdCache.GetIds().Add(commentMark.CommentId);
                commentStart = this.CountCommentIndex().ToString();
                this.GetCommentRangeDic().Add(commentMark.CommentId, commentStart);
                this.WriteComment(commentStart);
                return;
            }

            // An end mark whose id has no entry in obs, or an obs that is null, writes nothing.
            if (this.obs != null && this.obs.ContainsKey(commentMark.CommentId)) {
                commentStart = this.obs[commentMark.CommentId];
                this.WriteCommentRange(commentStart);
            }
        }

        /// <summary>
        /// Output the extended comments part, which links replies to their parent comments and holds the done state.
        /// </summary>
        private void ParseCommentsFile() {
            Comment comment;
            string commentID;
            string parentID;
            MemoryStream ms = null;
            Dictionary<Comment, string> dic;
            Dictionary<Comment, string>.KeyCollection.Enumerator e;

            // The extended part is only produced for compatibility version 15 and above, and only
            // when there is at least one comment.
            if (this.nzy.GetCompatibilityVersion() < 15) {
                return;
            }
            if (this.GetComments().Count <= 0) {
                return;
            }

            this.oat = true;
            // odc and nzz are replaced here, so any writing done afterwards goes to this part's
            // stream until they are set again.
            this.odc = this.nzy.DocxNameSpace.GetContainerNameList()[TagName.Comment];
            ms = new MemoryStream();
            this.nzz = this.CreateWriter(ms);
            this.nzz.WriteStartElement(TagName.W15, TagName.CommentsEx, this.odc[TagName.W15]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.Mc, null, this.odc[TagName.Mc]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.O, null, this.odc[TagName.O]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.R, null, this.odc[TagName.R]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.M, null, this.odc[TagName.M]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.V, null, this.odc[TagName.V]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.Wp14, null, this.odc[TagName.Wp14]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.Wp, null, this.odc[TagName.Wp]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.W10, null, this.odc[TagName.W10]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.W, null, this.odc[TagName.W]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.W14, null, this.odc[TagName.W14]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.W15, null, this.odc[TagName.W15]);
            this.nzz.WriteAttributeString(TagName.Xmlns, TagName.Wne, null, this.odc[TagName.Wne]);
            this.nzz.WriteAttributeString(TagName.Mc, TagName.MC_Ignorable, null, this.odc[TagName.MC_Ignorable]);
            // dic is shared by every iteration: replies collected while visiting one comment stay
            // in it, so a later visit to a reply finds its parent id. For example, if A has id
            // "1A" and reply B, visiting A adds B → "1A", and when B is visited it gets
            // paraIdParent "1A".
            dic = new Dictionary<Comment, string>();
            e = this.GetComments().Keys.GetEnumerator();
            try {
                while (e.MoveNext()) {
                    comment = e.Current;
                    commentID = this.GetComments()[comment];
                    this.CollectReplyComments(comment, commentID, dic);
                    if (dic.ContainsKey(comment)) {
                        parentID = dic[comment];
                    } else {
                        parentID = string.Empty;
                    }
                    this.nzz.WriteStartElement(TagName.W15, TagName.CommentEx, this.odc[TagName.W15]);
                    this.nzz.WriteAttributeString(TagName.W15, TagName.ParaId, this.odc[TagName.W15], commentID);
                    // A top-level comment has no entry in dic, so its parentID is empty and no
                    // parent attribute is written.
                    if (!string.IsNullOrEmpty(parentID)) {
                        this.nzz.WriteAttributeString(TagName.W15, TagName.ParaIdParent, this.odc[TagName.W15], parentID);
                    }
                    this.nzz.WriteAttributeString(TagName.W15, TagName.Done, this.odc[TagName.W15], comment.MarkDone ? TagName.TrueValue : TagName.FalseValue);
                    this.nzz.WriteEndElement();
                }
            } finally {
                // The enumerator is a struct and is disposed in finally, so it is released even if
                // writing throws.
                e.Dispose();
            }

            this.nzz.WriteEndElement();
            // Flush pushes the writer's buffered output into ms before the stream is handed to
            // WriteToZip; without it the part could be written incomplete.
            this.nzz.Flush();
            this.nzx.WriteToZip(TagName.WordCommentPath, (Stream)ms, false, FileAttributes.Archive);
        }

        /// <summary>
        /// Map every reply of a comment, also nested replies, to the paragraph id of that comment.
        /// </summary>
        /// <param name="comment"></param>
        /// <param name="comParaID"></param>
        /// <param name="dic"></param>
        private void CollectReplyComments(Comment comment, string comParaID, Dictionary<Comment, string> dic) {
            // Recursion passes the same comParaID down, so nested replies map to the top comment
            // and not to their immediate parent. For example, with A → B → C, both B and C map to
            // A's id.
            int i;
            int j;
            ParagraphBase paraBase;
            Comment com;
            if (comment == null) {
                return;
            }
            // Returns early for a null comment, no replies, an empty id or a null dic, so nothing
            // is added in those cases.
            if (comment.ReplyCommentItems.Count <= 0) {
                return;
            }
            if (string.IsNullOrEmpty(comParaID)) {
                return;
            }
            if (dic == null) {
                return;
            }
            i = 0;
            j = comment.ReplyCommentItems.Count;
            while (i < j) {
                paraBase = comment.ReplyCommentItems[i];
                // Items that are not Comment are skipped without being added.
                if (paraBase is Comment) {
                    com = paraBase as Comment;
                    // Meeting a reply that is already mapped stops the scan of this list at once,
                    // which also stops endless recursion if replies refer back to each other.
                    if (dic.ContainsKey(com)) {
                        return;
                    }
                    dic.Add(com, comParaID);
                    this.CollectReplyComments(com, comParaID, dic);
                }
                i++;
            }
        }

        /// <summary>
        /// Write a text range of a note or comment paragraph. A reference mark is written as a reference run,
        /// text that holds a break is split and the rest is moved into a new paragraph.
        /// </summary>
        /// <param name="pb"></param>
        private void WriteStyleOfFirstNotePara(ParagraphBase pb) {
            TextRange tr;
            Field field;
            Footnote footnote = null;
            Comment comment = null;
            string str;
            string str1;
            string str2;
            int n;

            if (!(pb is TextRange)) {
                return;
            }
            // A text range two places after a FileName field is left unwritten here.
            if (pb.PreviousSibling != null && pb.PreviousSibling.PreviousSibling != null) {
                field = pb.PreviousSibling.PreviousSibling as Field;
                if (field != null && field.Type == FieldType.FieldFileName) {
                    return;
                }
            }
            if (this.IsSkippedItem(pb)) {
                return;
            }
            tr = pb as TextRange;
            if (string.IsNullOrEmpty(tr.Text)) {
                return;
            }
            // The owner of the paragraph's text body decides the mode: footnote, comment or
            // neither.
            if (tr.OwnerParagraph != null && tr.OwnerParagraph.OwnerTextBody != null) {
                footnote = tr.OwnerParagraph.OwnerTextBody.Owner as Footnote;
                comment = tr.OwnerParagraph.OwnerTextBody.Owner as Comment;
            }

            if (footnote != null && (tr.Text == "\u0002"
                || (footnote.IsAutoNumbered && tr.PreviousSibling == null && tr.OwnerParagraph.PreviousSibling == null))) {
                this.nzz.WriteStartElement(TagName.W, TagName.Run, this.odc[TagName.W]);
                if (tr.Text == "\u0002") {
                    this.WriteTextRangeFormat(tr.CharacterFormat);
                } else {
                    this.WriteTextRangeFormat(footnote.MarkerCharacterFormat);
                }
                if (footnote.FootnoteType == FootnoteType.Endnote) {
                    this.nzz.WriteStartElement(TagName.EndnoteRef, this.odc[TagName.W]);
                } else {
                    this.nzz.WriteStartElement(TagName.FootnoteRef, this.odc[TagName.W]);
                }
                this.nzz.WriteEndElement();
                this.nzz.WriteEndElement();
                return;
            }

            // The same marker outside a footnote becomes a plain note reference element.
            if (footnote == null && tr.Text == "\u0002") {
                this.nzz.WriteStartElement(TagName.W, TagName.Run, this.odc[TagName.W]);
                this.WriteTextRangeFormat(tr.CharacterFormat);
                this.nzz.WriteStartElement(TagName.NoteReference, this.odc[TagName.W]);
                this.nzz.WriteEndElement();
                this.nzz.WriteEndElement();
                return;
            }

            if (comment != null && tr.Text == "\u0005") {
                this.nzz.WriteStartElement(TagName.W, TagName.Run, this.odc[TagName.W]);
                this.WriteTextRangeFormat(tr.CharacterFormat);
                this.nzz.WriteStartElement(TagName.AnnotationRef, this.odc[TagName.W]);
                this.nzz.WriteEndElement();
                this.nzz.WriteEndElement();
                return;
            }

            str = this.GetReplaceString(tr.Text);
            // Only the first '\r' is split here. A range with no break, or with no owner
            // paragraph, is written whole as one run.
            n = str.IndexOf('\r');
            if (n == -1 || tr.OwnerParagraph == null) {
                this.nzz.WriteStartElement(TagName.W, TagName.Run, this.odc[TagName.W]);
                this.WriteTextRangeFormat(tr.CharacterFormat);
                this.WriteText(str, tr.CharacterFormat.IsDeleteRevision);
                this.nzz.WriteEndElement();
                return;
            }

            // For "ab\rcd", n is 2, str1 is "ab" and str2 is "cd": "ab" is written now and "cd"
            // moves to a new paragraph.
            str1 = str.Substring(0, n);
            str2 = str.Substring(n + 1);
            this.nzz.WriteStartElement(TagName.W, TagName.Run, this.odc[TagName.W]);
            this.WriteTextRangeFormat(tr.CharacterFormat);
            this.WriteText(str1, tr.CharacterFormat.IsDeleteRevision);
            this.nzz.WriteEndElement();
            // The document model itself is changed: the range keeps only the text before the
            // break.
            tr.Text = str1;
            // The new paragraph copies paragraph format, list format, style and break-character
            // format from the owner, so the split-off text looks like its source paragraph.
            Paragraph p = new Paragraph(this.nzy);
            TextRange t = new TextRange(this.nzy);
            Paragraph op = tr.OwnerParagraph;
            Body body = tr.OwnerParagraph.Owner as Body;
            p.Format.ImportContainer(op.Format);
            p.Format.ApplyFormat(op.Format);
            p.ListFormat.ImportContainer(op.ListFormat);
            if (op.StyleName != null) {
                p.ApplyStyle(op.StyleName);
            }
            p.BreakCharacterFormat.ImportContainer(op.BreakCharacterFormat);
            p.BreakCharacterFormat.ApplyFormat(op.BreakCharacterFormat);
            // p is inserted right after the owner paragraph in the body, and the text after the
            // break becomes p's first item.
            int i = op.GetIndex() + 1;
            body.ChildObjects.Insert(i, p);
            t.Text = str2;
            t.CharacterFormat.ImportContainer(tr.CharacterFormat);
            t.CharacterFormat.ApplyFormat(tr.CharacterFormat);
            p.Items.Insert(0, t);
            // ParseTextBodyItems gets the new paragraph, the old one and the index just past this
            // range, so what follows in the old paragraph is handled together with p.
            this.ParseTextBodyItems(p, op, tr.GetIndex() + 1);
        }

        /// <summary>
        /// Write the remaining text parts as paragraphs of their own.
        /// </summary>
        private void WriteRemainingParagraphs() {
            CharacterFormat format = this.ocr.CharacterFormat;
            Paragraph paragraph = this.ocr.OwnerParagraph;
            string text = string.Empty;
            // Part 0 of ocq is not written here; with zero or one part the loop writes nothing.
            int count = this.ocq.Length;

            for (int i = 1; i < count; i++) {
                text = this.ocq[i];
                // A trailing empty part is dropped unless the paragraph text ends with "\n". For
                // example, parts {"a","b",""} with text "a b" write only "b".
                if (i == count - 1 && string.IsNullOrEmpty(text) && !paragraph.Text.EndsWith("\n")) {
                    continue;
                }
                // Page breaks are cleared on the owner paragraph's format itself, so none of the
                // written paragraphs carry a page break before or after.
                paragraph.Format.PageBreakAfter = false;
                paragraph.Format.PageBreakBefore = false;
                this.nzz.WriteStartElement(TagName.Paragraph, this.odc[TagName.W]);
                this.nzz.WriteStartElement(TagName.ParagraphProperties, this.odc[TagName.W]);
                this.WriteParagraphFormat(paragraph.Format, paragraph);
                this.nzz.WriteEndElement();
                // Every written paragraph has one run that uses the character format of the range
                // in ocr.
                this.nzz.WriteStartElement(TagName.Run, this.odc[TagName.W]);
                this.WriteTextRangeFormat(format);
                this.WriteText(text, format.IsDeleteRevision);
                this.nzz.WriteEndElement();
                this.nzz.WriteEndElement();
            }
        }
    }
}
