/*
 * Writes a document's comments and its paragraph text through a shared writer. WriteCommentsPart
 * points this.writer and this.tagNames at a new memory stream, emits one record per comment and
 * hands the stream to the package writer. CollectReplies fills a map from each reply comment to
 * the id of the comment it hangs under. WriteParagraphItem, WriteParagraphs and
 * WriteTextWithBreaks all write through this.writer and this.tagNames, so those fields must be set
 * before these methods are called. WriteParagraphItem can also change the document tree, splitting
 * a text range at its first '\r' into a new paragraph and moving later items there with
 * MoveParagraphItems.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Does nothing when bob() is below 15 or there are no comment ids. Every write below goes to
    /// the local stream, and each aezr call is later matched by a parameterless aezq() call.
    /// </summary>
    private void WriteCommentsPart()
    {
        MemoryStream aos = null;
        Dictionary<Comment, string> sb = null;
        Comment entry = null;
        string comment = null;
        string replyComment = null;
        if (this.document.bob() < 15)
            return;
        if (this.GetCommentIds().Count <= 0)
            return;
        this.hasWebSettingsParts = true;
        // The tag name table chosen here is the one every other method in this class reads.
        this.tagNames = this.document.DocxNameSpace.xke()["comments"];
        aos = new MemoryStream();
        this.writer = this.CreateWriter((Stream)aos);
        this.writer.aezr("comments", "comment", this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        this.writer.aezq("comments", "comment", (string)null, this.tagNames["comments"]);
        // Starts empty and grows as the loop runs, so a reply is only found if the comment it
        // hangs under was visited earlier in the loop.
        sb = new Dictionary<Comment, string>();
        foreach (Comment comment1 in this.GetCommentIds().Keys)
        {
            entry = comment1;
            // The string id stored for this comment is written as its own id and is also passed
            // down to its replies.
            comment = this.GetCommentIds()[entry];
            this.CollectReplies(entry, comment, sb);
            // The entry is in sb only if an earlier comment's reply chain reached it. For example,
            // if A has id "0" and reply B, visiting A maps B to "0", so B later writes "0" as its
            // reply id.
            if (!sb.ContainsKey(entry))
                replyComment = string.Empty;
            else
                replyComment = sb[entry];
            this.writer.aezr("comments", "comment", this.tagNames["comments"]);
            this.writer.aezq("comments", "comment", this.tagNames["comments"], comment);
            // Top-level comments have no entry in sb, so no reply id is written for them.
            if (!string.IsNullOrEmpty(replyComment))
                this.writer.aezq("comments", "comment", this.tagNames["comments"], replyComment);
            // The done state is written as the text "1" or "0".
            this.writer.aezq("comments", "comment", this.tagNames["comments"], entry.MarkDone ? "1" : "0");
            this.writer.aezq();
        }
        this.writer.aezq();
        this.writer.aezv();
        // The stream is passed on without being disposed here, and the package entry is named
        // "comments".
        this.packageWriter.AddEntry("comments", (Stream)aos, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Walks A_0's reply items recursively and maps every nested Comment to A_1. That is the root's
    /// id, not the direct parent's, so for A→B→C both B and C get A's id. Null arguments, an empty
    /// id or no replies make it a no-op.
    /// </summary>
    private void CollectReplies(Comment A_0, string A_1, Dictionary<Comment, string> A_2)
    {
        if (A_0 == null)
            return;
        if (A_0.ReplyCommentItems.Count <= 0)
            return;
        if (string.IsNullOrEmpty(A_1))
            return;
        if (A_2 == null)
            return;
        int ed = 0;
        int wa = A_0.ReplyCommentItems.Count;
        while (ed < wa)
        {
            ParagraphBase eu = A_0.ReplyCommentItems[ed];
            // Reply items that are not Comment objects are skipped without being searched.
            if (eu is Comment)
            {
                Comment pw = (Comment)eu;
                // Hitting a reply already in the map stops the scan of this level. This also keeps
                // the recursion from looping when replies refer back to each other.
                if (A_2.ContainsKey(pw))
                    break;
                A_2.Add(pw, A_1);
                this.CollectReplies(pw, A_1, A_2);
            }
            ++ed;
        }
    }

    /// <summary>
    /// Writes one text range. Non-text items, text that comes two siblings after a FileName field,
    /// hyperlink-field text and empty text are all skipped. The run types are checked in order:
    /// footnote marker, plain marker, comment marker, then ordinary text.
    /// </summary>
    private void WriteParagraphItem(ParagraphBase A_0)
    {
        if (!(A_0 is TextRange))
            return;
        // Looks two siblings back; a missing sibling at either step gives null rather than
        // throwing.
        Field field = A_0.PreviousSibling == null || A_0.PreviousSibling.PreviousSibling == null ? null : (A_0.PreviousSibling.PreviousSibling as Field);
        if (field != null && field.Type == FieldType.FieldFileName)
            return;
        if (this.HasHyperlinkField(A_0))
            return;
        TextRange ma = (TextRange)A_0;
        if (string.IsNullOrEmpty(ma.Text))
            return;
        // The owner chain is followed with null checks, so a range without a paragraph or body is
        // treated as being in neither a footnote nor a comment.
        Footnote fn = ma.OwnerParagraph == null ? null : ma.OwnerParagraph.OwnerTextBody == null ? null : (ma.OwnerParagraph.OwnerTextBody.Owner as Footnote);
        Comment comment = ma.OwnerParagraph == null ? null : ma.OwnerParagraph.OwnerTextBody == null ? null : (ma.OwnerParagraph.OwnerTextBody.Owner as Comment);
        string text1;
        int index;
        char ch;
        // A run that is exactly the single character with code 2 is handled in one of the next two
        // branches whether or not it sits in a footnote. Any other text falls through.
        if (fn != null)
        {
            ch = (char)2;
            if (ma.Text == ch.ToString())
            {
                this.writer.aezr("comments", "comment", this.tagNames["comments"]);
                this.WriteRunProperties(ma.CharacterFormat);
                if (fn.FootnoteType != FootnoteType.Endnote)
                {
                    this.writer.aezt("comments", this.tagNames["comments"]);
                    this.writer.aezq();
                }
                else
                {
                    this.writer.aezt("comments", this.tagNames["comments"]);
                    this.writer.aezq();
                }
                this.writer.aezq();
                return;
            }
        }
        else
        {
            ch = (char)2;
            if (ma.Text == ch.ToString())
            {
                this.writer.aezr("comments", "comment", this.tagNames["comments"]);
                this.WriteRunProperties(ma.CharacterFormat);
                this.writer.aezt("comments", this.tagNames["comments"]);
                this.writer.aezq();
                this.writer.aezq();
                return;
            }
        }
        if (comment != null)
        {
            // Inside a comment, a run that is exactly the single character with code 5 is written
            // as its own element instead of as text.
            ch = (char)5;
            if (ma.Text == ch.ToString())
            {
                this.writer.aezr("comments", "comment", this.tagNames["comments"]);
                this.WriteRunProperties(ma.CharacterFormat);
                this.writer.aezt("comments", this.tagNames["comments"]);
                this.writer.aezq();
                this.writer.aezq();
                return;
            }
        }
        string text2 = this.NormalizeLineBreaks(ma.Text);
        index = text2.IndexOf('\r');
        string text3;
        // Only the first '\r' splits the run, and only when the range belongs to a paragraph. For
        // "one\rtwo", "one" is written now, the range keeps "one", and "two" goes into a new
        // paragraph.
        if (index != -1 && ma.OwnerParagraph != null)
        {
            text1 = text2.Substring(0, index);
            text3 = text2.Substring(index + 1);
            this.writer.aezr("comments", "comment", this.tagNames["comments"]);
            this.WriteRunProperties(ma.CharacterFormat);
            this.WriteTextWithBreaks(text1, ma.CharacterFormat.IsDeleteRevision);
            this.writer.aezq();
            ma.Text = text1;
            Paragraph oa = new Paragraph(this.document);
            TextRange textRange = new TextRange((IDocument)this.document);
            Paragraph ownerParagraph = ma.OwnerParagraph;
            // The new paragraph is inserted into the owner's Body. This relies on the owner
            // paragraph's parent being a Body.
            Body owner = ma.OwnerParagraph.Owner as Body;
            // Paragraph, list and break formats are copied and the style is reapplied, so the
            // split-off paragraph looks like the original.
            oa.Format.ImportContainer(ownerParagraph.Format);
            oa.Format.jea(ownerParagraph.Format);
            oa.ListFormat.ImportContainer(ownerParagraph.ListFormat);
            if (ownerParagraph.StyleName != null)
                oa.ApplyStyle(ownerParagraph.StyleName);
            oa.BreakCharacterFormat.ImportContainer(ownerParagraph.BreakCharacterFormat);
            oa.BreakCharacterFormat.jea(ownerParagraph.BreakCharacterFormat);
            // The new paragraph goes one past the owner paragraph's aps() value, right after it.
            int num = ownerParagraph.aps() + 1;
            owner.ChildObjects.Insert(num, (DocumentObject)oa);
            textRange.Text = text3;
            textRange.CharacterFormat.ImportContainer(ma.CharacterFormat);
            textRange.CharacterFormat.jea(ma.CharacterFormat);
            oa.Items.Insert(0, textRange);
            // Items after the split range move to the new paragraph, behind the remainder text
            // inserted at index 0.
            this.MoveParagraphItems(oa, ownerParagraph, ma.aps() + 1);
        }
        else
        {
            this.writer.aezr("comments", "comment", this.tagNames["comments"]);
            this.WriteRunProperties(ma.CharacterFormat);
            this.WriteTextWithBreaks(text2, ma.CharacterFormat.IsDeleteRevision);
            this.writer.aezq();
        }
    }

    /// <summary>
    /// Writes each of TextLines from index 1 on as its own paragraph, using the pending range's
    /// paragraph and character format. TextLines[0] is not written here.
    /// </summary>
    private void WriteParagraphs()
    {
        CharacterFormat format = this.PendingRange.CharacterFormat;
        Paragraph paragraph = this.PendingRange.OwnerParagraph;
        string text1 = string.Empty;
        int index = 1;
        int length = this.TextLines.Length;
        char ch;
        for (; index < length; ++index)
        {
            text1 = this.TextLines[index];
            // A trailing empty line is skipped unless the paragraph text ends with '\n'. For
            // "a\nb" split into ["a","b"], only "b" is written.
            if (index == length - 1 && string.IsNullOrEmpty(text1))
            {
                string text2 = paragraph.Text;
                ch = '\n';
                if (!text2.EndsWith(ch.ToString()))
                    continue;
            }
            // Page breaks are cleared on the shared paragraph format before each extra paragraph
            // is written, so the split lines do not inherit them.
            paragraph.Format.PageBreakAfter = false;
            paragraph.Format.PageBreakBefore = false;
            this.writer.aezt("comments", this.tagNames["comments"]);
            this.writer.aezt("comments", this.tagNames["comments"]);
            this.WriteParagraph(paragraph.Format, paragraph);
            this.writer.aezq();
            this.writer.aezt("comments", this.tagNames["comments"]);
            this.WriteRunProperties(format);
            if (format.IsDeleteRevision)
            {
                this.WriteTextWithBreaks(text1, true);
                this.writer.aezq();
            }
            else
            {
                this.WriteTextWithBreaks(text1, false);
                this.writer.aezq();
            }
            this.writer.aezq();
        }
    }

    /// <summary>
    /// Splits A_0 at the control characters in chArray. Text between them goes to WriteEntry with
    /// the deleted-revision flag A_1, and each separator gets its own writer calls. For "ab\tc"
    /// this writes "ab", the tab element, then "c".
    /// </summary>
    private void WriteTextWithBreaks(string A_0, bool A_1)
    {
        string text = string.Empty;
        char[] chArray = new char[7]
        {
            '\f',
            '\v',
            '\t',
            '\0',
            '\x001E',
            '\x001F',
            '\x0003'
        };
        int start = 0;
        int position = A_0.IndexOfAny(chArray);
        char ch;
        while (position != -1)
        {
            // start stays 0 because A_0 is cut after each separator, so position is also the
            // length of the text before it.
            text = A_0.Substring(start, position);
            ch = A_0[position];
            // Empty pieces, as between two adjacent separators, produce no entry.
            if (text != string.Empty)
                this.WriteEntry(text, A_1);
            switch (ch)
            {
                case '\t':
                    this.writer.aezr("comments", "comment", this.tagNames["comments"]);
                    this.writer.aezq();
                    break;
                case '\v':
                    this.writer.aezr("comments", "comment", this.tagNames["comments"]);
                    this.writer.aezq();
                    break;
                case '\f':
                    this.writer.aezr("comments", "comment", this.tagNames["comments"]);
                    // Only the '\f' case writes an element whose value is "\n".
                    this.writer.aezq("comments", "comment", this.tagNames["comments"], "\n");
                    this.writer.aezq();
                    break;
                case '\0':
                    this.writer.aezt("comments", this.tagNames["comments"]);
                    this.writer.aezq();
                    break;
                case '\x0003':
                    this.writer.aezt("comments", this.tagNames["comments"]);
                    this.writer.aezq();
                    break;
                case '\x001E':
                    this.writer.aezt("comments", this.tagNames["comments"]);
                    this.writer.aezq();
                    break;
                case '\x001F':
                    this.writer.aezt("comments", this.tagNames["comments"]);
                    this.writer.aezq();
                    break;
            }
            A_0 = A_0.Substring(position + 1);
            position = A_0.IndexOfAny(chArray);
        }
        // Writes whatever remains after the last separator, or the whole string if there were no
        // separators.
        if (A_0 != string.Empty)
            this.WriteEntry(A_0, A_1);
    }

    /// <summary>
    /// Moves the items of A_1 from index A_2 onward to the end of A_0. The loop always reads index
    /// A_2, because items removed from A_1 shift the later ones down into that slot.
    /// </summary>
    private void MoveParagraphItems(Paragraph A_0, Paragraph A_1, int A_2)
    {
        int num = A_1.Items.Count - A_2;
        for (int index = 0; index < num; ++index)
        {
            IDocumentObject iDocumentObject = A_1.ChildObjects[A_2];
            // Fields other than merge fields, and form fields, go through the inner lists
            // directly. Their StartPos is then set from the previous item's EndPos, or to 0 when
            // the field is the first item.
            if ((iDocumentObject is Field && !(iDocumentObject is MergeField)) || iDocumentObject is FormField)
            {
                A_0.ChildObjects.InnerList.Add(iDocumentObject);
                A_1.ChildObjects.InnerList.RemoveAt(A_2);
                A_0.LastChild.apb((DocumentObject)A_0);
                ParagraphBase paragraphBase = iDocumentObject as ParagraphBase;
                paragraphBase.StartPos = A_0.ChildObjects.Count <= 1 ? 0 : (A_0.ChildObjects.InnerList[A_0.ChildObjects.InnerList.Count - 2] as ParagraphBase).EndPos;
            }
            else
                A_0.ChildObjects.Add(iDocumentObject);
        }
    }
}
