/*
 * Reads the anchor of a floating picture from DOCX drawing XML into a DocPicture, moving a
 * forward-only XmlReader through the anchor's child elements. ReadPictureAnchor dispatches each
 * child by its local name. It converts size, effect-extent and wrap-distance attributes from EMUs
 * to points, sets the text wrapping style and the wrap polygon, and hands the remaining children
 * to helper methods. ReadWrapElement, ReadWrapSubElement and ReadWrapPolygonElement form a chain,
 * ending in ReadObjectElements: each checks its own element name and passes matching children to
 * the next. Each loop stops at end of stream or at the next node with the starting element's local
 * name, normally its end tag.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class DocxXmlReader : IDisposable
{
    /// <summary>
    /// Fills the picture's layout from the anchor element at or after the reader's position; only
    /// attributes that are present and non-empty overwrite existing values.
    /// </summary>
    private void ReadPictureAnchor(XmlReader reader, DocPicture picture)
    {
        // Steps past leading non-element nodes, such as whitespace, so the name check sees the
        // first real element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // Any other element is rejected with an XmlException that carries the unexpected name.
        if (reader.LocalName != BookmarkStart.b("", 19))
        {
            throw new XmlException("Error xml node exception: " + reader.LocalName);
        }
        // A self-closing anchor has no children, so the picture is left untouched, including
        // LockAspectRatio.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The loop ends at the first node with this local name, which is normally the closing tag;
        // a nested element with the same name would also end it.
        string localName = reader.LocalName;
        // DrawingML lengths are in EMUs, 12700 to a point, so an attribute of 127000 becomes 10
        // points.
        int oneDDivOneM = 12700;
        reader.Read();
        SkipWhitespace(reader);
        // Reset only when the anchor has children, before any of them is read.
        picture.LockAspectRatio = false;

        while (reader.LocalName != localName)
        {
            // A truncated stream ends the read quietly, keeping whatever was already applied,
            // instead of throwing.
            if (reader.EOF)
            {
                return;
            }
            // Text, whitespace and end tags are skipped without being dispatched.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            string childName = reader.LocalName;
            if (childName == BookmarkStart.b("", 19))
            {
                // All four margins are optional, and each one present is converted from EMUs to
                // points on its own.
                string left = reader.GetAttribute(BookmarkStart.b("", 19));
                string top = reader.GetAttribute(BookmarkStart.b("", 19));
                string right = reader.GetAttribute(BookmarkStart.b("", 19));
                string bottom = reader.GetAttribute(BookmarkStart.b("", 19));
                if (!string.IsNullOrEmpty(left))
                {
                    picture.EffectExtentLeft = float.Parse(left, CultureInfo.InvariantCulture) / oneDDivOneM;
                }
                if (!string.IsNullOrEmpty(top))
                {
                    picture.EffectExtentTop = float.Parse(top, CultureInfo.InvariantCulture) / oneDDivOneM;
                }
                if (!string.IsNullOrEmpty(right))
                {
                    picture.EffectExtentRight = float.Parse(right, CultureInfo.InvariantCulture) / oneDDivOneM;
                }
                if (!string.IsNullOrEmpty(bottom))
                {
                    picture.EffectExtentBottom = float.Parse(bottom, CultureInfo.InvariantCulture) / oneDDivOneM;
                }
            }
            else if (childName == "simplePos")
            {
                string str4 = reader.GetAttribute(BookmarkStart.b("", 19));
                if (str4 != null)
                {
                    // When shape property 4131 is set and the width is finite, the value becomes a
                    // percentage of the current width: 254000 EMUs is 20 points, which against a
                    // width of 40 gives a scale of 50. Otherwise the value replaces the width.
                    if (picture.ShapePr.HasKey(4131) && !float.IsNegativeInfinity(picture.Width) && !float.IsPositiveInfinity(picture.Width) && !float.IsNaN(picture.Width))
                        picture.SetWidthScale(float.Parse(str4, CultureInfo.InvariantCulture) / oneDDivOneM * 100f / picture.Width);
                    else
                        picture.Width = float.Parse(str4, CultureInfo.InvariantCulture) / oneDDivOneM;
                }
                str4 = reader.GetAttribute(BookmarkStart.b("", 19));
                if (str4 != null)
                {
                    // Same rule for height, keyed on shape property 4132.
                    if (picture.ShapePr.HasKey(4132) && !float.IsNegativeInfinity(picture.Height) && !float.IsPositiveInfinity(picture.Height) && !float.IsNaN(picture.Height))
                        picture.SetHeightScale(float.Parse(str4, CultureInfo.InvariantCulture) / oneDDivOneM * 100f / picture.Height);
                    else
                        picture.Height = float.Parse(str4, CultureInfo.InvariantCulture) / oneDDivOneM;
                }
            }
            else if (childName == "positionH")
            {
                this.ReadSectionElement(reader, picture);
            }
            else if (childName == "positionV")
            {
                this.ReadTextDirection(reader, picture);
            }
            else if (childName == "docPr")
            {
                // Title and alternative text are assigned even when absent, so a missing attribute
                // sets them to null.
                picture.Title = reader.GetAttribute(BookmarkStart.b("", 19));
                picture.AlternativeText = reader.GetAttribute(BookmarkStart.b("", 19));
            }
            else if (childName == "wrapSquare")
            {
                // Each wrapping branch except wrapNone first calls ApplyCurrentRevision, then sets
                // the style.
                this.ApplyCurrentRevision(picture);
                picture.TextWrappingStyle = TextWrappingStyle.Square;
                this.ReadObjectBorders(reader, picture);
            }
            else if (childName == "wrapTight")
            {
                this.ApplyCurrentRevision(picture);
                picture.TextWrappingStyle = TextWrappingStyle.Tight;
                this.ReadObjectBorders(reader, picture);
                // The current node is buffered into a stream that ParseWrapPolygon reads; the
                // stream is disposed once parsing ends.
                using (MemoryStream memoryStream = this.CaptureNode(reader))
                {
                    // Starts true, and ParseWrapPolygon may change it through the ref parameter;
                    // the final value is copied to IsEditWrapPolygonPoint.
                    bool flag2 = true;
                    picture.WrapPolygon = this.ParseWrapPolygon(memoryStream, ref flag2);
                    picture.IsEditWrapPolygonPoint = flag2;
                }
            }
            else if (childName == "wrapThrough")
            {
                this.ApplyCurrentRevision(picture);
                picture.TextWrappingStyle = TextWrappingStyle.Through;
                this.ReadObjectBorders(reader, picture);
                using (MemoryStream memoryStream2 = this.CaptureNode(reader))
                {
                    bool flag3 = true;
                    picture.WrapPolygon = this.ParseWrapPolygon(memoryStream2, ref flag3);
                    picture.IsEditWrapPolygonPoint = flag3;
                }
            }
            else if (childName == "wrapTopAndBottom")
            {
                this.ApplyCurrentRevision(picture);
                picture.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
            }
            else if (childName == "wrapNone")
            {
                // The choice depends on IsUnderText as already read, so an attribute that sets it
                // after this element does not change the style chosen here.
                if (picture.IsUnderText)
                    picture.TextWrappingStyle = TextWrappingStyle.Behind;
                else
                    picture.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
            }
            else if (childName == BookmarkStart.b("", 19))
            {
                // An element with no attributes leaves all of these properties unchanged.
                if (reader.AttributeCount != 0)
                {
                    string str1 = reader.GetAttribute(BookmarkStart.b("", 19));
                    if (!string.IsNullOrEmpty(str1))
                        picture.WrapDistanceTop = float.Parse(str1) / 12700f;
                    str1 = reader.GetAttribute(BookmarkStart.b("", 19));
                    if (!string.IsNullOrEmpty(str1))
                        picture.WrapDistanceBottom = float.Parse(str1) / 12700f;
                    str1 = reader.GetAttribute(BookmarkStart.b("", 19));
                    if (!string.IsNullOrEmpty(str1))
                        picture.WrapDistanceLeft = float.Parse(str1) / 12700f;
                    str1 = reader.GetAttribute(BookmarkStart.b("", 19));
                    if (!string.IsNullOrEmpty(str1))
                        picture.WrapDistanceRight = float.Parse(str1) / 12700f;

                    // Each boolean attribute is true if it equals one of two accepted spellings
                    // and false for any other non-empty value.
                    string attribute1 = reader.GetAttribute(BookmarkStart.b("", 19));
                    if (!string.IsNullOrEmpty(attribute1))
                        picture.IsUnderText = attribute1 == BookmarkStart.b("", 19) || attribute1 == BookmarkStart.b("", 19);

                    string attribute2 = reader.GetAttribute(BookmarkStart.b("", 19));
                    // int.Parse throws on a non-numeric value or one outside the int range; the
                    // result is widened to long.
                    if (!string.IsNullOrEmpty(attribute2))
                        picture.OrderIndex = (long)int.Parse(attribute2);

                    string attribute3 = reader.GetAttribute(BookmarkStart.b("", 19));
                    if (!string.IsNullOrEmpty(attribute3))
                        picture.LayoutInCell = attribute3 == BookmarkStart.b("", 19) || attribute3 == BookmarkStart.b("", 19);

                    string str4 = reader.GetAttribute(BookmarkStart.b("", 19));
                    if (!string.IsNullOrEmpty(str4))
                        picture.AllowOverlap = str4 == BookmarkStart.b("", 19) || str4 == BookmarkStart.b("", 19);
                }
            }
            else if (childName == "wrapPolygon")
            {
                // The next four branches only delegate to helpers that read the picture from the
                // current element.
                this.ReadTextWrapping(reader, picture);
            }
            else if (childName == "wrapThroughPolygon")
            {
                this.ReadShapeProperties(reader, picture);
            }
            else if (childName == "effectExtent")
            {
                this.ReadShapeStyle(reader, picture);
            }
            else if (childName == "extent")
            {
                this.ReadWrapElement(reader, picture);
            }

            // After any child, handled or not, the reader advances one node, and whitespace is
            // skipped before the loop checks the name again.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Checks that the reader is on the expected element, returns at once if it is empty, and
    /// passes each matching child to ReadWrapSubElement.
    /// </summary>
    private void ReadWrapElement(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != BookmarkStart.b("", 8))
        {
            throw new XmlException(BookmarkStart.b("", 8));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string localName = reader.LocalName;
        reader.Read();
        this.SkipWhitespace(reader);

        // As in ReadPictureAnchor, the loop stops at end of stream or at the next node with the
        // opening element's name; other elements are passed over one node at a time.
        while (reader.LocalName != localName)
        {
            if (reader.EOF)
            {
                return;
            }
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                if (reader.LocalName == BookmarkStart.b("", 8))
                {
                    this.ReadWrapSubElement(reader, picture);
                }
                reader.Read();
            }
            this.SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Second link of the chain: same validation and loop, with matching children handed to
    /// ReadWrapPolygonElement.
    /// </summary>
    private void ReadWrapSubElement(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != BookmarkStart.b("", 1))
        {
            // A name mismatch throws XmlException, so callers must position the reader on this
            // element first.
            throw new XmlException(BookmarkStart.b("", 1));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string localName = reader.LocalName;
        reader.Read();
        this.SkipWhitespace(reader);

        while (reader.LocalName != localName)
        {
            if (reader.EOF)
            {
                return;
            }
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                if (reader.LocalName == BookmarkStart.b("", 1))
                {
                    this.ReadWrapPolygonElement(reader, picture);
                }
                reader.Read();
            }
            this.SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Last link of the chain: same validation and loop, with matching children handed to
    /// ReadObjectElements.
    /// </summary>
    private void ReadWrapPolygonElement(XmlReader reader, DocPicture picture)
    {
        if (reader.LocalName != BookmarkStart.b("", 5))
        {
            throw new XmlException(BookmarkStart.b("", 5));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string localName = reader.LocalName;
        reader.Read();
        this.SkipWhitespace(reader);

        while (reader.LocalName != localName)
        {
            if (reader.EOF)
            {
                return;
            }
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                if (reader.LocalName == BookmarkStart.b("", 5))
                {
                    this.ReadObjectElements(reader, picture);
                }
                // The reader advances one node after each child, whether or not it matched.
                reader.Read();
            }
            this.SkipWhitespace(reader);
        }
    }
}
