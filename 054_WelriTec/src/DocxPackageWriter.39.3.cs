/*
 * Serializes document content to Word package XML. WriteCommentsPart builds the word/comments.xml
 * part from the comment table returned by admn(). It uses CollectReplies to map every nested reply
 * to the id of the top comment whose reply list reached it. ExportRun and ExportSegments write
 * text runs and pass raw text to WriteTextWithBreaks, which turns control characters into break,
 * tab and hyphen elements. All output goes through the shared writer and namespaceMap fields, so
 * namespaceMap must hold a "w" entry before anything is written; ExportRun and ExportSegments also
 * change the document model while exporting it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// save to docx method
/// </summary>
internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Writes nothing when adit.baq() is below 15 or admn() is empty; otherwise it fills a fresh
    /// MemoryStream and stores it as word/comments.xml. It reassigns both writer and namespaceMap,
    /// so code using those fields afterwards sees the comment-part writer and namespace table.
    /// </summary>
    private void WriteCommentsPart()
    {
        if (adit.baq() < 15)
        {
            return;
        }
        if (admn().Count <= 0)
        {
            return;
        }
        // adjo is set only after both guards pass, so it stays unchanged when the part is skipped.
        adjo = true;

        // The namespace table for the "comment" entry replaces the field, and every prefix lookup
        // below uses its "w" key.
        namespaceMap = adit.DocxNameSpace.aelb()["comment"];
        MemoryStream memoryStream = new MemoryStream();
        writer = CreateXmlWriter(memoryStream);
        writer.vco("w", "comment", namespaceMap["w"]);
        writer.vcp("w", "author", null, namespaceMap["w"]);
        writer.vcp("w", "date", null, namespaceMap["w"]);
        writer.vcp("w", "id", null, namespaceMap["w"]);
        writer.vcp("w", "date", null, namespaceMap["w"]);
        writer.vcp("w", "id", null, namespaceMap["w"]);
        writer.vcp("w", "date", null, namespaceMap["w"]);
        writer.vcp("w", "initials", null, namespaceMap["w"]);
        writer.vcp("mc", "Ignorable", null, namespaceMap["w"]);
        writer.vcp("w14", "paraId", null, namespaceMap["w"]);
        writer.vcp("w14", "textId", null, namespaceMap["w"]);
        writer.vcp("mc", "Ignorable", null, namespaceMap["w"]);
        writer.vcp("w15", "paraId", null, namespaceMap["w"]);
        writer.vcp("w15", "done", null, namespaceMap["w"]);
        // Shared across all iterations, so a reply recorded while walking one comment is not added
        // again when another comment reaches it.
        Dictionary<Comment, string> dictionary = new Dictionary<Comment, string>();
        using (Dictionary<Comment, string>.KeyCollection.Enumerator enumerator = admn().Keys.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Comment current = enumerator.Current;
                string text = admn()[current];
                // Records the replies of the current comment; text2 is found only if current
                // itself was recorded as a reply during this or an earlier call.
                CollectReplies(current, text, dictionary);
                string text2 = dictionary.ContainsKey(current) ? dictionary[current] : string.Empty;
                writer.vco("w15", "commentEx", namespaceMap["w"]);
                // The comment's own id from admn() is written first; the parent id follows only
                // for replies.
                writer.vcp("w15", "paraId", namespaceMap["w"], text);
                if (!string.IsNullOrEmpty(text2))
                {
                    writer.vcp("w15", "paraId", namespaceMap["w"], text2);
                }
                // MarkDone chooses between the two fixed values written as the last attribute of
                // the entry.
                writer.vcp("w15", "paraId", namespaceMap["w"], current.MarkDone ? "77777771" : "77777770");
                writer.vcq();
            }
        }
        // Closes the element opened at the top of the part; vct is called before the stream goes
        // to adis.afjq with the false flag and FileAttributes.Archive.
        writer.vcq();
        writer.vct();
        adis.afjq("word/comments.xml", memoryStream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Walks the reply tree of comment depth first and maps each Comment reply, at any depth, to
    /// the same parentId, so nested replies point at the top comment rather than their direct
    /// parent. For example, a comment with id "5", reply B and B's reply C yields B→"5" and C→"5".
    /// It does nothing for a null comment or dictionary, an empty reply list or an empty parentId.
    /// </summary>
    private void CollectReplies(Comment comment, string parentId, Dictionary<Comment, string> replies)
    {
        if (comment == null)
        {
            return;
        }
        if (comment.ReplyCommentItems.Count <= 0)
        {
            return;
        }
        if (string.IsNullOrEmpty(parentId))
        {
            return;
        }
        if (replies == null)
        {
            return;
        }
        int num = 0;
        int count = comment.ReplyCommentItems.Count;
        while (num < count)
        {
            ParagraphBase item = comment.ReplyCommentItems[num];
            Comment reply = item as Comment;
            // Reply entries that are not Comment objects are skipped without ending the loop.
            if (reply == null)
            {
                num++;
                continue;
            }
            // Returns from this level, skipping the remaining replies here while outer recursion
            // levels continue; this keeps a cycle from recursing forever and stops Dictionary.Add
            // from throwing on a reply reached twice.
            if (replies.ContainsKey(reply))
            {
                return;
            }
            replies.Add(reply, parentId);
            // Recursion passes parentId unchanged rather than the reply's own id.
            CollectReplies(reply, parentId, replies);
            num++;
        }
    }

    private void ExportRun(ParagraphBase item)
    {
        if (!(item is TextRange))
        {
            return;
        }
        if (item.PreviousSibling != null && item.PreviousSibling.PreviousSibling != null)
        {
            Field field = item.PreviousSibling.PreviousSibling as Field;
            if (field != null && field.Type == FieldType.FieldFileName)
            {
                return;
            }
        }
        if (IsHyperlinkField(item))
        {
            return;
        }
        TextRange textRange = item as TextRange;
        if (string.IsNullOrEmpty(textRange.Text))
        {
            return;
        }
        Footnote footnote = null;
        Comment comment = null;
        if (textRange.OwnerParagraph != null && textRange.OwnerParagraph.OwnerTextBody != null)
        {
            footnote = textRange.OwnerParagraph.OwnerTextBody.Owner as Footnote;
            comment = textRange.OwnerParagraph.OwnerTextBody.Owner as Comment;
        }
        if (footnote != null && (textRange.Text == '\u0002'.ToString()
            || (footnote.IsAutoNumbered && textRange.PreviousSibling == null && textRange.OwnerParagraph.PreviousSibling == null)))
        {
            writer.vco("w", "r", namespaceMap["w"]);
            if (textRange.Text == '\u0002'.ToString())
            {
                WriteCharacterFormat(textRange.CharacterFormat);
            }
            else
            {
                WriteCharacterFormat(footnote.MarkerCharacterFormat);
            }
            // Endnotes and footnotes share this path and differ only in the reference element
            // name.
            if (footnote.FootnoteType == FootnoteType.Endnote)
            {
                writer.vcr("endnoteRef", namespaceMap["w"]);
                writer.vcq();
            }
            else
            {
                writer.vcr("footnoteRef", namespaceMap["w"]);
                writer.vcq();
            }
            writer.vcq();
            return;
        }
        if (footnote == null && textRange.Text == '\u0002'.ToString())
        {
            writer.vco("w", "r", namespaceMap["w"]);
            WriteCharacterFormat(textRange.CharacterFormat);
            writer.vcr("w", namespaceMap["w"]);
            writer.vcq();
            writer.vcq();
            return;
        }
        if (comment != null && textRange.Text == '\u0005'.ToString())
        {
            writer.vco("w", "annotationRef", namespaceMap["w"]);
            WriteCharacterFormat(textRange.CharacterFormat);
            writer.vcr("w", namespaceMap["w"]);
            writer.vcq();
            writer.vcq();
            return;
        }
        string text4 = textRange.Text;
        string text5 = NormalizeNewlines(text4);
        // Only the first carriage return is handled here; for "ab\rcd", text6 "ab" is written now
        // and text7 "cd" goes into the new paragraph.
        int num = text5.IndexOf('\r');
        if (num != -1 && textRange.OwnerParagraph != null)
        {
            string text6 = text5.Substring(0, num);
            string text7 = text5.Substring(num + 1);
            writer.vco("w", "t", namespaceMap["w"]);
            WriteCharacterFormat(textRange.CharacterFormat);
            WriteTextWithBreaks(text6, textRange.CharacterFormat.IsDeleteRevision);
            writer.vcq();
            // The range is truncated in the model so it holds only what was written.
            textRange.Text = text6;
            Paragraph paragraph = new Paragraph(adit);
            TextRange textRange2 = new TextRange(adit);
            Paragraph ownerParagraph = textRange.OwnerParagraph;
            Body body = textRange.OwnerParagraph.Owner as Body;
            // The new paragraph copies paragraph, list, style and break-character formatting from
            // the owner, so the split-off text keeps the same appearance.
            paragraph.Format.ImportContainer(ownerParagraph.Format);
            paragraph.Format.uyn(ownerParagraph.Format);
            paragraph.ListFormat.ImportContainer(ownerParagraph.ListFormat);
            if (ownerParagraph.StyleName != null)
            {
                paragraph.ApplyStyle(ownerParagraph.StyleName);
            }
            paragraph.BreakCharacterFormat.ImportContainer(ownerParagraph.BreakCharacterFormat);
            paragraph.BreakCharacterFormat.uyn(ownerParagraph.BreakCharacterFormat);
            // The new paragraph goes directly after the owner in its Body, using the owner's
            // position from anm().
            int itemPos = ownerParagraph.anm() + 1;
            body.ChildObjects.Insert(itemPos, paragraph);
            textRange2.Text = text7;
            textRange2.CharacterFormat.ImportContainer(textRange.CharacterFormat);
            textRange2.CharacterFormat.uyn(textRange.CharacterFormat);
            paragraph.Items.Insert(0, textRange2);
            // MoveParagraphChild receives the position just after this range; the method returns
            // without writing text7.
            MoveParagraphChild(paragraph, ownerParagraph, textRange.anm() + 1);
            return;
        }
        writer.vco("w", "t", namespaceMap["w"]);
        WriteCharacterFormat(textRange.CharacterFormat);
        WriteTextWithBreaks(text5, textRange.CharacterFormat.IsDeleteRevision);
        writer.vcq();
    }

    /// <summary>
    /// Writes each entry of adlk from index 1 onward as its own paragraph, using the alignment of
    /// adll's owner paragraph and adll's character formatting; index 0 is not written here.
    /// </summary>
    private void ExportSegments()
    {
        CharacterFormat characterFormat = adll.CharacterFormat;
        Paragraph ownerParagraph = adll.OwnerParagraph;
        string text = string.Empty;
        int num = 1;
        int num2 = adlk.Length;
        while (num < num2)
        {
            text = adlk[num];
            // A trailing empty segment is written only when the owner paragraph's text ends with
            // '\n'; for {"a","b",""} and text not ending that way, only "b" is written.
            if (num == num2 - 1 && string.IsNullOrEmpty(text))
            {
                string text2 = ownerParagraph.Text;
                char c = '\n';
                if (!text2.EndsWith(c.ToString()))
                {
                    num++;
                    continue;
                }
            }
            // Page breaks before and after are cleared on the owner paragraph in the model itself,
            // before its alignment is written for each segment.
            ownerParagraph.Format.PageBreakAfter = false;
            ownerParagraph.Format.PageBreakBefore = false;
            writer.vcr("w", namespaceMap["w"]);
            writer.vcr("w", namespaceMap["w"]);
            WriteParagraphAlignment(ownerParagraph.Format, ownerParagraph);
            writer.vcq();
            writer.vcr("w", namespaceMap["w"]);
            WriteCharacterFormat(characterFormat);
            bool isDeleted = characterFormat.IsDeleteRevision;
            WriteTextWithBreaks(text, isDeleted);
            writer.vcq();
            writer.vcq();
            num++;
        }
    }

    private void WriteTextWithBreaks(string text, bool isDeleted)
    {
        char[] specialChars = new char[6]
        {
            '\f',
            '\v',
            '\t',
            '\u001e',
            '\u001f',
            '\u0003'
        };
        int num = 0;
        // num stays 0 and text is cut after each match, so Substring(num, num2) is always the
        // prefix before the next special character.
        for (int num2 = text.IndexOfAny(specialChars); num2 != -1; num2 = text.IndexOfAny(specialChars))
        {
            string segment = text.Substring(num, num2);
            char c = text[num2];
            if (segment != string.Empty)
            {
                WriteFieldValue(segment, isDeleted);
            }
            switch (c)
            {
                case '\f':
                    writer.vco("w", "br", namespaceMap["w"]);
                    writer.vcp("w", "type", namespaceMap["w"], "page");
                    writer.vcq();
                    break;
                case '\u000b':
                    writer.vco("w", "tab", namespaceMap["w"]);
                    writer.vcq();
                    break;
                default:
                    switch (c)
                    {
                        case '\u001e':
                            writer.vcr("w", namespaceMap["w"]);
                            writer.vcq();
                            break;
                        case '\u001f':
                            writer.vcr("noBreakHyphen", namespaceMap["w"]);
                            writer.vcq();
                            break;
                        case '\t':
                            writer.vco("w", "tab", namespaceMap["w"]);
                            writer.vcq();
                            break;
                        case '\u0003':
                            writer.vcr("w", namespaceMap["w"]);
                            writer.vcq();
                            break;
                    }
                    break;
            }
            // Dropping the prefix and the handled character makes the next IndexOfAny search the
            // remainder; the loop ends when no special character is left.
            text = text.Substring(num2 + 1);
        }
        // Text after the last special character, or all of it when none occurs, is written here.
        if (text != string.Empty)
        {
            WriteFieldValue(text, isDeleted);
        }
    }
}
