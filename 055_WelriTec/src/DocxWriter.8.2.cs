/*
 * Writes document parts as XML through the shared xmlWriter: border and position data for grouped
 * pictures, bookmark start and end markers, breaks, and comments with their bodies.
 * WriteBookmarkStart maps each bookmark name to an id in bookmarkIds, and WriteBookmarkEnd looks
 * that id up. A start must therefore be written before its end, or the end emits nothing.
 * WriteComment records each comment under its id in GetComments() and sets emitRelations.
 * InsertPageBreak edits the document tree itself, turning a paragraph's page-break-after flag into
 * an explicit Break item.
 */
using System;
using System.Text;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxWriter : IDisposable
{
    /// <summary>
    /// Only the Left border is read. Its color, width and style each have their own condition, so
    /// any of them can be missing from the output.
    /// </summary>
    private void WriteShapeBorders(GroupedShapePicture picture)
    {
        Color borderColor = Color.Empty;
        string source = string.Empty, title, content;

        // The source can be null, so the check further down writes its attribute only when a value
        // came back.
        source = GetPictureSource((DocPicture)picture, false, null);
        this.xmlWriter.WriteStartElement("sdt", "id");
        this.xmlWriter.WriteAttributeString("id", "val");
        title = FormatShapePosition(picture);
        this.xmlWriter.WriteAttributeString("id", title);

        if (!picture.Borders.NoBorder)
        {
            xmlWriter.WriteAttributeString("id", "id");
            if (picture.Borders.Left.BorderType != BorderStyle.None)
            {
                borderColor = picture.Borders.Left.Color;
                // Black is skipped just like an empty color, so neither one writes a color
                // attribute.
                if (!borderColor.IsEmpty && picture.Borders.Left.Color != Color.Black)
                {
                    content = ColorTranslator.ToHtml(picture.Borders.Left.Color);
                    xmlWriter.WriteAttributeString("id", content);
                }
            }
            if (picture.Borders.Left.BorderType != BorderStyle.None && picture.Borders.Left.LineWidth > 0)
                xmlWriter.WriteAttributeString("id", picture.Borders.Left.LineWidth.ToString() + "id");
            // A Single border writes no nested style element; only other non-None styles get one,
            // and it is closed at once.
            if (picture.Borders.Left.BorderType != BorderStyle.None && picture.Borders.Left.BorderType != BorderStyle.Single)
            {
                xmlWriter.WriteStartElement("id", "id");
                xmlWriter.WriteAttributeString("id", FormatBorderStyle(picture.Borders.Left.BorderType, true));
                xmlWriter.WriteEndElement();
            }
        }

        // The attributes that follow belong to this inner element. The two closes at the end
        // finish it and then the element opened at the top of the method.
        xmlWriter.WriteStartElement("sdtPr", "id");
        if (source != null)
            xmlWriter.WriteAttributeString("id", "id", source);
        if (picture.Title != null)
            xmlWriter.WriteAttributeString("id", "val", picture.Title);

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Builds "P", then "L&lt;n&gt;A" and "T&lt;n&gt;A" only for non-zero positions, then
    /// "CO&lt;cx&gt;CX&lt;cy&gt;CY". Each value is multiplied by 127 and rounded with Math.Round,
    /// which rounds midpoints to even. For example, Left 10, Top 0, Width 100 and Height 50.5 give
    /// "PL1270ACO12700CX6414CY".
    /// </summary>
    private string FormatShapePosition(WelriTec.Fields.GroupedShapePicture pic)
    {
        StringBuilder coordValue = new StringBuilder();

        coordValue.Append("P");

        if (pic.LeftPosition != 0)
        {
            coordValue.Append("L");
            int leftEmu = (int)Math.Round((double)(pic.LeftPosition * 127f));
            coordValue.Append(leftEmu.ToString() + "A");
        }

        if (pic.TopPosition != 0)
        {
            coordValue.Append("T");
            int topEmu = (int)Math.Round((double)(pic.TopPosition * 127f));
            coordValue.Append(topEmu.ToString() + "A");
        }

        coordValue.Append("CO");
        int cx = (int)Math.Round((double)(pic.Width * 127f));
        coordValue.Append(cx);
        coordValue.Append("CX");

        int cy = (int)Math.Round((double)(pic.Height * 127f));
        coordValue.Append(cy);
        coordValue.Append("CY");

        return coordValue.ToString();
    }

    private void WriteIdElement(int id)
    {
        this.xmlWriter.WriteStartElement("id", "id", "id");
        this.xmlWriter.WriteAttributeString("id", "id", "id", id.ToString());
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Ids come from NextTableId. A repeated name overwrites its earlier id, so a later end
    /// resolves to the newest start.
    /// </summary>
    private void WriteBookmarkStart(BookmarkStart start)
    {
        int idx;
        string bookmarkName = start.Name;
        idx = NextTableId();

        if (bookmarkIds.ContainsKey(bookmarkName))
        {
            bookmarkIds[bookmarkName] = idx;
        }
        else
        {
            bookmarkIds.Add(bookmarkName, idx);
        }

        // A bookmark counts as a cell-group bookmark only when both column bounds are
        // non-negative. Its id is remembered so that the matching end can be deferred.
        if (start.ColumnFirst >= 0 && start.ColumnLast >= 0)
        {
            this.cellGroupBookmarkIds.Add(idx);
        }

        this.xmlWriter.WriteStartElement("id", "id", "id");

        // Each column attribute is written on its own, so a start with only one bound still
        // carries that bound.
        if (start.ColumnFirst >= 0)
        {
            this.xmlWriter.WriteAttributeString("id", "id", "id", start.ColumnFirst.ToString());
        }

        if (start.ColumnLast >= 0)
        {
            this.xmlWriter.WriteAttributeString("id", "id", "id", start.ColumnLast.ToString());
        }

        this.xmlWriter.WriteAttributeString("id", "id", "id", idx.ToString());
        this.xmlWriter.WriteAttributeString("id", "id", "id", bookmarkName);

        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// An unknown name returns without writing anything.
    /// </summary>
    private void WriteBookmarkEnd(BookmarkEnd end)
    {
        int idx = 0;

        if (bookmarkIds.ContainsKey(end.Name))
        {
            idx = bookmarkIds[end.Name];

            // A cell-group end whose start was registered as a cell group is queued in pendingIds
            // and not written here. Every other known end is written immediately through
            // WriteIdElement.
            if (end.IsCellGroupBkmk && cellGroupBookmarkIds.Contains(idx))
            {
                pendingIds.Add(idx);
                return;
            }
        }
        else return;

        WriteIdElement(idx);
    }

    /// <summary>
    /// Page and column breaks each add one attribute. Any other break type still writes both
    /// elements, but with no attribute.
    /// </summary>
    private void WriteBreakType(BreakType breakType)
    {
        this.xmlWriter.WriteStartElement("id", "id");
        this.xmlWriter.WriteStartElement("id", "id");

        switch(breakType)
        {
             case BreakType.PageBreak:
                this.xmlWriter.WriteAttributeString("id", "id", "id");
                break;
             case BreakType.ColumnBreak:
                this.xmlWriter.WriteAttributeString("id", "id", "id");
                break;
             default:
                 break;
        }

        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    private void WriteBreak(Break item)
    {
        // A carriage-return break writes an empty inner element and ignores BreakType.
        if (item.IsCrBreak)
        {
            this.xmlWriter.WriteStartElement("id", "id");
            this.xmlWriter.WriteStartElement("id", "id");
            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteEndElement();
        }
        else 
        {
            this.WriteBreakType(item.BreakType);
        }
    }

    /// <summary>
    /// A paragraph with no owner is left untouched, and its flag stays set.
    /// </summary>
    private void InsertPageBreak(Paragraph p)
    {
        if (p.Owner == null)
        {
            return;
        }

        // The flag is cleared because the break is carried from now on by an explicit Break item.
        p.Format.PageBreakAfter = false;

        // When the next sibling is a paragraph, the break goes in front of its first item, and no
        // new paragraph is created.
        if (p.NextSibling is Paragraph)
        {
            Paragraph nextParagraph = p.NextSibling as Paragraph;
            nextParagraph.Items.Insert(0, new Break(p.Document, BreakType.PageBreak));
            return;
        }

        // The value from qp is used as p's position among the owner's children. When the child
        // count equals that position plus one, the new paragraph is appended; otherwise it is
        // inserted just after p.
        int index = p.qp();
        Paragraph tempParagraph = new Paragraph(p.Document);
        tempParagraph.AppendBreak(BreakType.PageBreak);
        tempParagraph.AppendText("id");

        ICompositeObject owner = p.Owner as ICompositeObject;
        if (owner.ChildObjects.Count == index + 1)
        {
            owner.ChildObjects.Add(tempParagraph);
            return;
        }

        owner.ChildObjects.Insert(index + 1, tempParagraph);
    }

    private void WriteComment(Comment comment)
    {
        string commentId;

        // Without a commentIds map, every comment gets a fresh sequence number. With the map, a
        // comment whose TagBkmk is already mapped reuses that id.
        if (commentIds == null)
        {
            int commentCount = NextSequenceNumber();
            commentId = commentCount.ToString();
        }
        else
        {
            if (commentIds.ContainsKey(comment.Format.TagBkmk))
                commentId = commentIds[comment.Format.TagBkmk];
            else
                commentId = NextSequenceNumber().ToString();
        }

        GetComments().Add(commentId, comment);
        emitRelations = true;

        // The body is written before the reference element, and only when AppendItems is set.
        if (comment.AppendItems)
        {
            this.WriteCommentBody(comment, commentId);
        }

        this.xmlWriter.WriteStartElement("id", "id");
        this.xmlWriter.WriteStartElement("id", "id");
        this.xmlWriter.WriteAttributeString("id", "id", commentId);
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// A BodyPart takes priority over Items. A comment with neither writes nothing.
    /// </summary>
    private void WriteCommentBody(Comment comment, string commentId)
    {
        if (comment.BodyPart != null)
        {
            // This closes the element the caller has open. After the body, two elements are opened
            // and only the inner one is closed, so this method's own calls leave the nesting depth
            // as they found it.
            xmlWriter.WriteEndElement();
            this.WriteNoteReference(commentId);
            this.WriteBodyRegions(comment.BodyPart.BodyItems, false);

            this.WriteNoteIdElement(commentId);

            this.xmlWriter.WriteStartElement("id", "id");
            this.xmlWriter.WriteStartElement("id", "id");
            this.WriteParagraphProperties(comment.OwnerParagraph.Format, comment.OwnerParagraph);
            this.xmlWriter.WriteEndElement();
            return;
        }

        // Only a non-empty Items list gets a reference and id element; each item goes through
        // WriteParagraph2.
        if (comment.Items.Count > 0)
        {
            this.WriteNoteReference(commentId);

            foreach (ParagraphBase item in comment.Items)
            {
                this.WriteParagraph2(item);
            }

            this.WriteNoteIdElement(commentId);
        }
    }
}
