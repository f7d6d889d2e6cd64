/*
 * Turns a document's borders, pictures and grouped shapes into XML or attribute text, all through
 * the shared xmlWriter field. WriteBorderElement writes one element per border, taking its style
 * name from BorderStyleName. PictureAttributes builds one string from a picture's position, scaled
 * size, origins, alignments and z-order. WriteGroupedShape writes a group element carrying
 * FormatShapeObject and DocumentObjectSize values, then one child per grouped picture or XML
 * paragraph item. Every element these methods start is ended by the same method, so the output
 * stays balanced.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Collections;
using Spire.CompoundFile.Doc;
using System.Text.RegularExpressions;

partial class DocumentXmlWriter : IDisposable
{
    #region Document Formatting
    private void WriteNodeTree(ElementNode node)
    {
        // Each side is written only when its BorderType is non-zero, so a zero BorderType adds
        // nothing to the output; the sides are written in the order top, left, bottom, right.
        if (node.Top.BorderType != 0)
            WriteBorderElement(node.Top, ClipboardData.b("", 1));

        if (node.Left.BorderType != 0)
            WriteBorderElement(node.Left, ClipboardData.b("", 1));

        if (node.Bottom.BorderType != 0)
            WriteBorderElement(node.Bottom, ClipboardData.b("", 1));

        if (node.Right.BorderType != 0)
            WriteBorderElement(node.Right, ClipboardData.b("", 1));
    }

    private void WriteBorderElement(BorderInfo borders, string name)
    {
        // The element is started and ended within this call, so the caller's element nesting is
        // unchanged afterwards.
        xmlWriter.WriteStartElement(name, ClipboardData.b("\x7b212", 1));
        // BorderType is cast to BorderStyle and always passed with alternate set to false, so the
        // alternate branches in BorderStyleName are never taken from here.
        xmlWriter.WriteAttributeString(ClipboardData.b("\x7b221", 1), BorderStyleName((BorderStyle)borders.BorderType, false));
        xmlWriter.WriteAttributeString(ClipboardData.b("\x7b228", 1), borders.LineStyle.ToString());

        // The shadow attribute is written only when HasShadow is true, so false never shows up as
        // an attribute value.
        if (borders.HasShadow)
            xmlWriter.WriteAttributeString(ClipboardData.b("\x7b537", 1), borders.HasShadow.ToString());

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Maps every listed BorderStyle to a name; Single and Hairline share one branch. For the five
    /// gap styles that test alternate, the flag picks between two names.
    /// </summary>
    private string BorderStyleName(BorderStyle style, bool alternate)
    {
        switch (style)
        {
            case BorderStyle.None:
                return ClipboardData.b("", 19);
            case BorderStyle.Single:
            case BorderStyle.Hairline:
                return ClipboardData.b("", 19);
            case BorderStyle.Thick:
                return ClipboardData.b("", 19);
            case BorderStyle.Double:
                return ClipboardData.b("", 19);
            case BorderStyle.Dot:
                return ClipboardData.b("", 19);
            case BorderStyle.DashLargeGap:
                return ClipboardData.b("", 19);
            case BorderStyle.DotDash:
                return ClipboardData.b("", 19);
            case BorderStyle.DotDotDash:
                return ClipboardData.b("", 19);
            case BorderStyle.Triple:
                return ClipboardData.b("", 19);
            case BorderStyle.ThinThickSmallGap:
                return ClipboardData.b("", 19);
            case BorderStyle.ThinThinSmallGap:
                return alternate ? ClipboardData.b("", 19) : ClipboardData.b("", 19);
            case BorderStyle.ThinThickThinSmallGap:
                return ClipboardData.b("", 19);
            case BorderStyle.ThinThickMediumGap:
                return alternate ? ClipboardData.b("", 19) : ClipboardData.b("", 19);
            case BorderStyle.ThickThinMediumGap:
                return alternate ? ClipboardData.b("", 19) : ClipboardData.b("", 19);
            case BorderStyle.ThickThickThinMediumGap:
                return alternate ? ClipboardData.b("", 19) : ClipboardData.b("", 19);
            case BorderStyle.ThinThickLargeGap:
                return ClipboardData.b("", 19);
            case BorderStyle.ThickThinLargeGap:
                return ClipboardData.b("", 19);
            case BorderStyle.ThinThickThinLargeGap:
                return ClipboardData.b("", 19);
            case BorderStyle.Wave:
                return ClipboardData.b("", 19);
            case BorderStyle.DoubleWave:
                return ClipboardData.b("", 19);
            case BorderStyle.DashSmallGap:
                return ClipboardData.b("", 19);
            case BorderStyle.DashDotStroker:
                return ClipboardData.b("", 19);
            case BorderStyle.Emboss3D:
                return ClipboardData.b("", 19);
            case BorderStyle.Engrave3D:
                return ClipboardData.b("", 19);
            case BorderStyle.Outset:
                return ClipboardData.b("", 19);
            case BorderStyle.Inset:
                return ClipboardData.b("", 19);
            default:
                // TwistedLines1 and Cleared are checked in the default branch; any other unlisted
                // value gets the final return.
                if (style == BorderStyle.TwistedLines1)
                    return ClipboardData.b("", 19);
                if (style == BorderStyle.Cleared)
                    return ClipboardData.b("", 19);
                return ClipboardData.b("", 19);
        }
    }

    #endregion

    #region Picture
    private string PictureAttributes(DocPicture picture)
    {
        StringBuilder pictureProperties = new StringBuilder();

        // Only non-inline pictures get this leading piece, so inline pictures produce a shorter
        // string.
        if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            pictureProperties.Append(ClipboardData.b("\x7b573", 4));
        }

        pictureProperties.Append(ClipboardData.b("\x7b573", 4));
        // The position is formatted with ToString, and one substring of that text is replaced with
        // another before it is appended.
        pictureProperties.Append(picture.HorizontalPosition.ToString().Replace(ClipboardData.b("\x7b769", 4), ClipboardData.b("\x7b768", 4)));

        pictureProperties.Append(ClipboardData.b("\x7b573", 4));
        pictureProperties.Append(picture.VerticalPosition.ToString().Replace(ClipboardData.b("\x7b769", 4), ClipboardData.b("\x7b768", 4)));

        // The size is the raw size scaled by a percentage, then rounded to an int; for example, a
        // Width of 200 with a WidthScale of 50 gives 200 * 50 / 100 = 100.
        int widthPt = (int)System.Math.Round((double)((picture.Width * picture.WidthScale) / 100F));
        pictureProperties.Append(ClipboardData.b("\x7b573", 4));
        pictureProperties.Append(widthPt);

        int heightPt = (int)System.Math.Round((double)((picture.Height * picture.HeightScale) / 100F));
        pictureProperties.Append(ClipboardData.b("\x7b573", 4));
        pictureProperties.Append(heightPt);
        pictureProperties.Append(ClipboardData.b("\x7b573", 4));

        // Origins and alignments are appended only when they differ from Column, Paragraph or
        // None, so those values leave no text.
        if (picture.HorizontalOrigin != HorizontalOrigin.Column)
        {
            pictureProperties.Append(ClipboardData.b("\x7b573", 4));
            pictureProperties.Append(FormatHorizontalOrigin(picture.HorizontalOrigin));
        }
        if (picture.VerticalOrigin != VerticalOrigin.Paragraph)
        {
            pictureProperties.Append(ClipboardData.b("\x7b573", 4));
            pictureProperties.Append(FormatVerticalOrigin(picture.VerticalOrigin));
        }
        if (picture.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            pictureProperties.Append(ClipboardData.b("\x7b573", 4));
            // Alignment text is the enum member's name in lower case, so renaming an enum member
            // changes the output.
            pictureProperties.Append(picture.HorizontalAlignment.ToString().ToLower());
        }
        if (picture.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            pictureProperties.Append(ClipboardData.b("\x7b573", 4));
            pictureProperties.Append(picture.VerticalAlignment.ToString().ToLower());
        }
        // An OrderIndex of Int32.MaxValue leaves out the z-order piece.
        if (picture.OrderIndex != Int32.MaxValue)
        {
            // Pictures wrapped Behind get a negative z-order and all others a positive one; for
            // example, OrderIndex 5 gives -5 for Behind and 5 otherwise. An OrderIndex of
            // Int32.MinValue makes Math.Abs throw OverflowException.
            long zorder = picture.TextWrappingStyleEx == TextWrappingStyle.Behind ? -System.Math.Abs(picture.OrderIndex) : System.Math.Abs(picture.OrderIndex);
            pictureProperties.Append(ClipboardData.b("\x7b581", 4) + zorder);
        }

        pictureProperties.Append(ClipboardData.b("\x7b573", 4));
        return pictureProperties.ToString();
    }

    #endregion

    #region Group
    private void WriteGroupedShape(GroupedShapeObject shape)
    {
        // A null group, or one with no items, writes nothing at all, not even the wrapper
        // elements.
        if (shape == null)
            return;
        if (shape.Items.Count <= 0)
            return;
        // Only a top-level group is wrapped in two outer elements; a nested group writes only its
        // own element inside its parent.
        if (shape.IsInGroup == false)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("\x7b988", 7), ClipboardData.b("\x7b997", 7));
            xmlWriter.WriteStartElement(ClipboardData.b("\x7b1112", 7), ClipboardData.b("\x7b1119", 7));
        }

        xmlWriter.WriteStartElement(ClipboardData.b("\x7b2165", 7), ClipboardData.b("\x7b2176", 7));

        string groupProp = FormatShapeObject(shape);
        xmlWriter.WriteAttributeString(ClipboardData.b("\x7b2199", 7), groupProp);

        string shapeIdRiaType = DocumentObjectSize(shape);
        xmlWriter.WriteAttributeString(ClipboardData.b("\x7b2216", 7), shapeIdRiaType);

        // The enumerator is walked by hand and disposed in the finally block, as a foreach loop
        // would, so it is released even when writing a child throws.
        IEnumerator shapeEnumerator = shape.Items.GetEnumerator();
        try
        {
            while (shapeEnumerator.MoveNext())
            {
                DocumentObject shapeItem = (DocumentObject)shapeEnumerator.Current;
                DocumentObjectType type = shapeItem.DocumentObjectType;

                // A Picture item is written only when it is a GroupedShapePicture; other picture
                // objects, and item types other than XmlParaItem, are skipped.
                if (type == DocumentObjectType.Picture)
                {
                    if (shapeItem is GroupedShapePicture)
                    {
                        WriteShapePicture(shapeItem as GroupedShapePicture);
                    }
                }
                else if (type == DocumentObjectType.XmlParaItem)
                {
                    WriteDocxPart(shapeItem as XmlParagraphItem2);
                }
            }
        }
        finally
        {
            IDisposable disposable = shapeEnumerator as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        xmlWriter.WriteEndElement();

        if (shape.IsInGroup == false)
        {
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Returns an empty string for anything but a ShapeGroup, so the attribute written from it is
    /// then empty.
    /// </summary>
    private string DocumentObjectSize(IDocumentObject shape)
    {
        StringBuilder commonPositionProperties = new StringBuilder();

        if (shape.DocumentObjectType == DocumentObjectType.ShapeGroup)
        {
            // Width and height are each multiplied by 127 and rounded, with a separator between
            // them; for example, Width 10 and Height 4 give 1270 and 508.
            commonPositionProperties.Append(System.Math.Round(((shape as GroupedShapeObject).Width) * 127));
            commonPositionProperties.Append(ClipboardData.b("\x7b2172", 12));
            commonPositionProperties.Append(System.Math.Round(((shape as GroupedShapeObject).Height) * 127));
        }
        return (commonPositionProperties.ToString());
    }
    #endregion
}
