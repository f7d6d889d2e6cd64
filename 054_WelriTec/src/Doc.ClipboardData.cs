/*
 * Serializes grouped shapes, bookmark markers and breaks as XML elements through the shared
 * xmlWriter. Shape pictures are written as a wps:gsp element whose basicAttributes string comes
 * from FormatShapeObject, followed by optional border data and a nested wps:picture element.
 * Bookmark starts and ends share state: a start records its generated id under its name in
 * PartIndexes and, for column ranges, in RevisionIds. A matching end must come after its start,
 * because the end looks up that id by name.
 */
using System;
using System.Text;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable
{

    #region Private Methods

    /// <summary>
    /// Builds a pipe-separated attribute string. An inline shape with column and paragraph origins,
    /// no alignments and an OrderIndex of int.MaxValue gives "|H|V|W|H||". Each non-default origin
    /// or alignment adds another "|value" before the final pipe.
    /// </summary>
    private string FormatShapeObject(GroupedShapeObject obj)
    {
        StringBuilder valueBuilder = new StringBuilder();
        const string splitter = "|";
        if (obj.TextWrappingStyle != TextWrappingStyle.Inline)
            valueBuilder.Append("1");
        valueBuilder.Append(splitter);
        // Any pipe inside a position's text becomes a space, so the position cannot add fields to
        // the string.
        valueBuilder.Append(obj.HorizontalPosition.ToString().Replace(splitter, " "));
        valueBuilder.Append(splitter);
        valueBuilder.Append(obj.VerticalPosition.ToString().Replace(splitter, " "));
        valueBuilder.Append(splitter);
        valueBuilder.Append(obj.Width.ToString());
        valueBuilder.Append(splitter);
        valueBuilder.Append(obj.Height.ToString());
        valueBuilder.Append(splitter);
        if (obj.HorizontalOrigin != HorizontalOrigin.Column)
        {
            valueBuilder.Append(splitter);
            valueBuilder.Append(FormatHorizontalOrigin(obj.HorizontalOrigin));
        }
        if (obj.VerticalOrigin != VerticalOrigin.Paragraph)
        {
            valueBuilder.Append(splitter);
            valueBuilder.Append(FormatVerticalOrigin(obj.VerticalOrigin));
        }
        if (obj.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            valueBuilder.Append(splitter);
            valueBuilder.Append(obj.HorizontalAlignment.ToString().ToLower());
        }
        if (obj.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            valueBuilder.Append(splitter);
            valueBuilder.Append(obj.VerticalAlignment.ToString().ToLower());
        }
        // This value is appended directly after the previous field with no pipe before it, for
        // example "...|centerpoz3|".
        if (obj.OrderIndex != int.MaxValue)
            valueBuilder.Append("poz" + obj.OrderIndex.ToString());
        valueBuilder.Append(splitter);

        return valueBuilder.ToString();
    }

    /// <summary>
    /// XmlWriter requires attributes before child content, so every wps:gsp attribute is written
    /// before the borderType and picture child elements.
    /// </summary>
    private void WriteShapePicture(GroupedShapePicture groupedShape)
    {
        const string nameSpaceURI = ObjectExtensions.NameSpaceURI;
        string pictureId = string.Empty;
        pictureId = GetPictureId(groupedShape, false, null);

        xmlWriter.WriteStartElement("wps:gsp", nameSpaceURI);
        xmlWriter.WriteAttributeString("wps:text", "");
        string GroupedShapeBasicAttributes = FormatShapeObject(groupedShape);
        xmlWriter.WriteAttributeString("wps:basicAttributes", GroupedShapeBasicAttributes);

        // Only the left border is read. Its color, width and style stand for the whole shape's
        // border.
        if (!groupedShape.Borders.NoBorder)
        {
            xmlWriter.WriteAttributeString("wps:hasBorder", "1");
            if (groupedShape.Borders.Left.BorderType != BorderStyle.None)
            {
                Color imgBorderColor = groupedShape.Borders.Left.Color;
                // An empty or black color writes no borderColor attribute.
                if (!imgBorderColor.IsEmpty && groupedShape.Borders.Left.Color != Color.Black)
                {
                    string imgBorderColorString = ColorTranslator.ToHtml(groupedShape.Borders.Left.Color);
                    xmlWriter.WriteAttributeString("wps:borderColor", imgBorderColorString);
                }
                if (groupedShape.Borders.Left.LineWidth > 0)
                {
                    xmlWriter.WriteAttributeString("wps:borderWidth", groupedShape.Borders.Left.LineWidth.ToString() + "pt");
                }
                // A single-line border needs no borderType element, so it is written only for
                // other styles.
                if (groupedShape.Borders.Left.BorderType != BorderStyle.Single)
                {
                    xmlWriter.WriteStartElement("wps:borderType", nameSpaceURI);
                    xmlWriter.WriteAttributeString("wps:border", BorderStyleName(groupedShape.Borders.Left.BorderType, true));
                    xmlWriter.WriteEndElement();
                }
            }
        }

        xmlWriter.WriteStartElement("wps:picture", nameSpaceURI);
        // The title and sParam attributes are each omitted when the value is null.
        if (pictureId != null)
            xmlWriter.WriteAttributeString("wps:sParam", nameSpaceURI, pictureId);
        if (groupedShape.Title != null)
            xmlWriter.WriteAttributeString("wps:title", nameSpaceURI, groupedShape.Title);

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Each present value is scaled by 127 and rounded with Math.Round's default to-even rule. For
    /// example, a LeftPosition of 2.5 gives 317.5, which rounds to 318 and is written as "L318|".
    /// Left and top are skipped when zero, but the "S" width and height pair is always written.
    /// </summary>
    private string FormatShapePosition(GroupedShapePicture groupedShape)
    {
        StringBuilder build = new StringBuilder();

        const string splitter = "|";
        build.Append(splitter);

        if (groupedShape.LeftPosition != 0f)
        {
            build.Append("L");
            int LeftPositionTwips = (int)Math.Round(groupedShape.LeftPosition * 127f);
            build.Append(LeftPositionTwips + splitter);
        }
        if (groupedShape.TopPosition != 0f)
        {
            build.Append("T");
            int TopPositionTwips = (int)Math.Round(groupedShape.TopPosition * 127f);
            build.Append(TopPositionTwips + splitter);
        }

        build.Append("S");
        int WidthTwips = (int)Math.Round(groupedShape.Width * 127f);
        build.Append(WidthTwips);
        build.Append(splitter);
        int HeightTwips = (int)Math.Round(groupedShape.Height * 127f);
        build.Append(HeightTwips);
        build.Append(splitter);

        return build.ToString();
    }
    #region BookMark

    private void WriteBookmarkEnd(BookmarkEnd bkmkEnd)
    {
        int bkmkStartId;

        // An end whose name has no recorded start writes nothing.
        if (!PartIndexes.ContainsKey(bkmkEnd.Name))
            return;

        bkmkStartId = PartIndexes[bkmkEnd.Name];

        //This is a cell bookmark.
        if (bkmkEnd.IsCellGroupBkmk && RevisionIds.Contains(bkmkStartId))
        {
            // The id is stored in BookmarkIds instead of being written here, which defers the end
            // marker of a cell-range bookmark.
            BookmarkIds.Add(bkmkStartId);
            return;
        }

        WriteBookmarkId(bkmkStartId);
    }

    /// <summary>
    /// Writes an empty w:bookmarkEnd element that carries only the numeric id matching its start.
    /// </summary>
    private void WriteBookmarkId(int id)
    {
        const string prefix = "w";
        const string uri = ObjectExtensions.NameSpaceURI;
        xmlWriter.WriteStartElement(prefix, "bookmarkEnd", uri);
        xmlWriter.WriteAttributeString(prefix, "id", uri, id.ToString());
        xmlWriter.WriteEndElement();
    }


    private void WriteBookmarkStart(BookmarkStart bkmkStart)
    {
        string bkmkName = bkmkStart.Name;
        // The id comes from NextLineNumber, so starts and ends pair up by this generated number,
        // not by name.
        int bkmkID = NextLineNumber();
        // If the same name starts again, the newer id replaces the old one, so a later end pairs
        // with the most recent start.
        if (PartIndexes.ContainsKey(bkmkName))
        {
            PartIndexes[bkmkName] = bkmkID;
        }
        else
        {
            PartIndexes.Add(bkmkName, bkmkID);
        }
        // Only a start with both column bounds set is marked in RevisionIds, which is what
        // WriteBookmarkEnd checks to defer a cell bookmark.
        if (bkmkStart.ColumnFirst >= 0 && bkmkStart.ColumnLast >= 0)
            RevisionIds.Add(bkmkID);

        xmlWriter.WriteStartElement("w", "bookmarkStart", ObjectExtensions.NameSpaceURI);
        if (bkmkStart.ColumnFirst >= 0)
            xmlWriter.WriteAttributeString("w", "colFirst", ObjectExtensions.NameSpaceURI, bkmkStart.ColumnFirst.ToString());
        if (bkmkStart.ColumnLast >= 0)
            xmlWriter.WriteAttributeString("w", "colLast", ObjectExtensions.NameSpaceURI, bkmkStart.ColumnLast.ToString());
        xmlWriter.WriteAttributeString("w", "id", ObjectExtensions.NameSpaceURI, bkmkID.ToString());
        xmlWriter.WriteAttributeString("w", "name", ObjectExtensions.NameSpaceURI, bkmkName);
        xmlWriter.WriteEndElement();
    }

    #endregion

    /// <summary>
    /// Writes an empty w:p paragraph whose w:pPr carries the break as an attribute.
    /// </summary>
    private void WriteBreak(BreakType breakType)
    {
        const string nameSpaceURI = ObjectExtensions.NameSpaceURI;
        const string pageBreakBefore = "pageBreakBefore";
        const string attrValue = "w";
        xmlWriter.WriteStartElement("p", nameSpaceURI);
        xmlWriter.WriteStartElement("pPr", nameSpaceURI);

        // Break types other than column and page leave pPr without attributes.
        switch (breakType)
        {
            case BreakType.ColumnBreak:
                xmlWriter.WriteAttributeString("val", nameSpaceURI, "continuous");
                break;
            case BreakType.PageBreak:
                xmlWriter.WriteAttributeString(pageBreakBefore, nameSpaceURI, attrValue);
                break;
        }

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
    #endregion
}
