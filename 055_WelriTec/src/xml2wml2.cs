/*
 * Writes document items to XML through the shared xmlWriter: a grouped picture with its position
 * and border, bookmark start and end markers, line, column, page and carriage-return breaks, and
 * comment references. Bookmarks share state: WriteBookmarkStart stores a name-to-id entry in
 * bookmarkIds and marks cell groups in cellGroupIds, and WriteBookmarkEnd reads both, so a start
 * must be written before its end or the end is dropped. WriteComment records each comment through
 * GetCommentContents and sets hasComments. InsertPageBreak changes the document tree rather than
 * the output.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class xml2wml2 : IDisposable
{
    #region Convert GroupedShapePicture Border
    /// <summary>
    /// Opens an outer element with filled="f" and a position style, adds stroke attributes taken
    /// from the left border only, then writes a nested element with the image id and title and
    /// closes both.
    /// </summary>
    private void WritePictureBorders(GroupedShapePicture groupPicture)
    {
        string color;
        string imageId = string.Empty;
        imageId = GetImageRelationshipId(groupPicture, false, null);

        xmlWriter.WriteStartElement("", "");
        xmlWriter.WriteAttributeString("filled", "f");
        string style = FormatShapePosition(groupPicture);
        xmlWriter.WriteAttributeString("", style);

        if (!groupPicture.Borders.NoBorder)
        {
            xmlWriter.WriteAttributeString("", "");

            if (groupPicture.Borders.Left.BorderType != BorderStyle.None)
            {
                Color borderColor = groupPicture.Borders.Left.Color;

                // Empty and black colours write no strokecolor; a colour made from RGB 255,0,0 is
                // written as #FF0000.
                if (!borderColor.IsEmpty && groupPicture.Borders.Left.Color != Color.Black)
                {
                    color = ColorTranslator.ToHtml(groupPicture.Borders.Left.Color);

                    xmlWriter.WriteAttributeString("strokecolor", color);
                }

                if (groupPicture.Borders.Left.LineWidth > 0)
                    xmlWriter.WriteAttributeString("strokeweight", groupPicture.Borders.Left.LineWidth.ToString() + "pt");

                // Single borders need no child element; any other type gets a stroke child whose
                // style is the dash name.
                if (groupPicture.Borders.Left.BorderType != BorderStyle.Single)
                {
                    xmlWriter.WriteStartElement("stroke", "urn:schemas-microsoft-com:vml");

                    xmlWriter.WriteAttributeString("style", GetBorderStyleName(groupPicture.Borders.Left.BorderType, true));

                    xmlWriter.WriteEndElement();
                }
            }
        }

        xmlWriter.WriteStartElement("", "");

        if (imageId != null)
            xmlWriter.WriteAttributeString("", "", imageId);

        if (groupPicture.Title != null)
            xmlWriter.WriteAttributeString("title", "", groupPicture.Title);

        // The nested element must close here so that the next WriteEndElement closes the outer
        // shape element.
        xmlWriter.WriteEndElement();

        xmlWriter.WriteEndElement();
    }
    #endregion

    /// <summary>
    /// Each dimension is multiplied by 127 and rounded to an integer: a Width of 10.4 gives 1320.8,
    /// written as width:1321px. Zero left or top positions leave their margin out.
    /// </summary>
    private string FormatShapePosition(GroupedShapePicture groupPicture)
    {
        StringBuilder sb = new StringBuilder();

        sb.Append("");
        int leftPosition;
        int topPosition;

        if (groupPicture.LeftPosition != 0)
        {
            sb.Append("margin-left:");
            // Math.Round uses banker's rounding here, so 2.5 becomes 2 and 3.5 becomes 4.
            leftPosition = Convert.ToInt32(Math.Round(groupPicture.LeftPosition * 127f, 0));
            sb.Append(leftPosition.ToString() + "px");
        }

        if (groupPicture.TopPosition != 0)
        {
            sb.Append(";margin-top:");
            topPosition = Convert.ToInt32(Math.Round(groupPicture.TopPosition * 127f, 0));
            sb.Append(topPosition.ToString() + "px");
        }

        sb.Append(";width:");
        int width = Convert.ToInt32(Math.Round(groupPicture.Width * 127f, 0));
        sb.Append(width);

        sb.Append("px;height:");

        int height = Convert.ToInt32(Math.Round(groupPicture.Height * 127f, 0));
        sb.Append(height);
        sb.Append("px");

        return sb.ToString();
    }

    #region BookMark Convertor
    /// <summary>
    /// Names never stored by WriteBookmarkStart are ignored. Ids marked as cell groups are queued
    /// in pendingIds instead of being written now.
    /// </summary>
    private void WriteBookmarkEnd(BookmarkEnd end)
    {
        int tempBob = 0;

        if (!bookmarkIds.ContainsKey(end.Name))
            return;

        tempBob = bookmarkIds[end.Name];

        if (end.IsCellGroupBkmk && cellGroupIds.Contains(tempBob))
        {
            pendingIds.Add(tempBob);
            return;
        }

        WriteIdElement(tempBob);
    }


    private void WriteIdElement(int intraId)
    {
        xmlWriter.WriteStartElement("w", "intra", "wx");

        xmlWriter.WriteAttributeString("w", "id", "wx", intraId.ToString());

        xmlWriter.WriteEndElement();

        return;
    }


    #region Write BookMark Start
    /// <summary>
    /// Each start takes a fresh number from NextFootnoteNumber. A name that is used again
    /// overwrites its entry, so a later end matches the latest start.
    /// </summary>
    private void WriteBookmarkStart(BookmarkStart start)
    {
        string sName;
        int id;

        string colName = "wx";

        sName = start.Name;
        id = NextFootnoteNumber();

        if (bookmarkIds.ContainsKey(sName))
            bookmarkIds[sName] = id;
        else
            bookmarkIds.Add(sName, id);

        // Only when both column bounds are non-negative is the id a cell group, which
        // WriteBookmarkEnd checks.
        if (start.ColumnFirst >= 0 && start.ColumnLast >= 0)
            cellGroupIds.Add(id);

        xmlWriter.WriteStartElement("w", colName, "urn:schemas-microsoft-com:office:word");

        // A negative column value means no column attribute is written.
        if (start.ColumnFirst >= 0)
        {
            xmlWriter.WriteAttributeString("wx", "column", "wx"
                , start.ColumnFirst.ToString());
        }

        if (start.ColumnLast >= 0)
        {
            xmlWriter.WriteAttributeString("wx", "column", "wx"
                , start.ColumnLast.ToString());
        }

        xmlWriter.WriteAttributeString("w", "id", "urn:schemas-microsoft-com:office:word", id.ToString());
        xmlWriter.WriteAttributeString("w", "name", "wx", sName);

        xmlWriter.WriteEndElement();

        return;
    }
    #endregion

    #endregion

    #region Convert Break
    /// <summary>
    /// Wraps a br element in an outer element. Only column and page breaks get a type attribute;
    /// other break types produce a bare br.
    /// </summary>
    private void WriteBreakType(BreakType breakType)
    {
        xmlWriter.WriteStartElement("", "");
        xmlWriter.WriteStartElement("br", "");

        if (breakType == BreakType.ColumnBreak)
        {
            xmlWriter.WriteAttributeString("w", "type", "");
        }
        else if (breakType == BreakType.PageBreak)
        {
            xmlWriter.WriteAttributeString("w", "type", "");
        }

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    private void WriteBreak(Break breakItem)
    {
        // Carriage-return breaks ignore BreakType and write a cr element nested inside br.
        if (breakItem.IsCrBreak == false)
        {
            WriteBreakType(breakItem.BreakType);
        }
        else
        {
            //write cr 
            xmlWriter.WriteStartElement("br", "");
            xmlWriter.WriteStartElement("cr", "");

            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
    }
    #endregion

    #region XML node wrap check
    /// <summary>
    /// Replaces the PageBreakAfter flag with an explicit Break item. The break goes at the start of
    /// the next sibling if that is a paragraph; otherwise a new paragraph holding the break and
    /// empty text is placed after this one. Paragraphs without an owner are left unchanged.
    /// </summary>
    private void InsertPageBreak(Paragraph para)
    {
        if (para.Owner == null)
            return;

        para.Format.PageBreakAfter = false;

        if (para.NextSibling is Paragraph)
        {
            (para.NextSibling as Paragraph).Items.Insert(0, new Break(para.Document, BreakType.PageBreak));
            return;
        }

        int index = para.GetOwnerParagraphIndex();
        Paragraph par = new Paragraph(para.Document);
        par.AppendBreak(BreakType.PageBreak);
        par.AppendText(string.Empty);

        ICompositeObject owner = para.Owner as ICompositeObject;

        // With three children and the paragraph at index 2, Count equals index + 1, so the new
        // paragraph is appended at the end.
        if (owner.ChildObjects.Count == index + 1)
        {
            owner.ChildObjects.Add(par);
            return;
        }

        owner.ChildObjects.Insert(index + 1, par);
    }

    #endregion
    #region Convert Comment
    /// <summary>
    /// Reuses the tag stored in commentIds under the comment's TagBkmk; otherwise it takes a new
    /// number from NextSequence. The comment is stored under that tag, its body is written first
    /// when AppendItems is set, and then a reference element carrying the tag is written.
    /// </summary>
    private void WriteComment(Comment comment)
    {
        string tag = null;

        if (commentIds != null && commentIds.ContainsKey(comment.Format.TagBkmk))
        {
            tag = commentIds[comment.Format.TagBkmk];
        }
        else
        {
            int tc = NextSequence();
            tag = tc.ToString();
        }

        GetCommentContents().Add(tag, comment);
        hasComments = true;

        if (comment.AppendItems)
            WriteComment(comment, tag);

        xmlWriter.WriteStartElement("", "");
        xmlWriter.WriteStartElement("", "");

        xmlWriter.WriteAttributeString("id", "comment", tag);

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
    #endregion
}
