/*
 * Turns position, alignment, wrapping, dashing, line and border enumeration values into markup
 * strings read through BookmarkStart.GetString, and writes text box line elements, inset
 * attributes and shape runs through the shared writer. WriteTextBoxFormat combines two lookups
 * that may return null and writes nothing when both do. IsInsideTextBoxField reads and changes the
 * shared fieldStack and skipContent state to tell which paragraph items belong to an embedded
 * field. WriteShape opens a run and writes its character properties. It then streams the shape
 * content, nesting primary and fallback content in separate elements when the shape holds two
 * different data objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    #region Position and alignment values

    /// <summary>
    /// Gets the markup value of a vertical origin.
    /// </summary>
    private string FormatVerticalOrigin(VerticalOrigin origin)
    {
        // Any value not listed, including one outside the enumeration, falls to default, so the
        // method never throws and always returns a string.
        switch (origin)
        {
            case VerticalOrigin.Page:
                return BookmarkStart.GetString("", 0);
            case VerticalOrigin.Paragraph:
                return BookmarkStart.GetString("", 0);
            case VerticalOrigin.Line:
                return BookmarkStart.GetString("", 0);
            case VerticalOrigin.TopMarginArea:
                return BookmarkStart.GetString("", 0);
            case VerticalOrigin.BottomMarginArea:
                return BookmarkStart.GetString("", 0);
            case VerticalOrigin.InnerMarginArea:
                return BookmarkStart.GetString("", 0);
            case VerticalOrigin.OuterMarginArea:
                return BookmarkStart.GetString("", 0);
            default:
                return BookmarkStart.GetString("", 0);
        }
    }

    /// <summary>
    /// Gets the markup value of a vertical origin used for offsets.
    /// </summary>
    private string FormatVerticalOriginOffset(VerticalOrigin origin)
    {
        // Same set of cases as FormatVerticalOrigin, but each value is read with a different
        // second argument, giving the form used for offsets rather than for the origin itself.
        switch (origin)
        {
            case VerticalOrigin.Page:
                return BookmarkStart.GetString("", 19);
            case VerticalOrigin.Paragraph:
                return BookmarkStart.GetString("", 19);
            case VerticalOrigin.Line:
                return BookmarkStart.GetString("", 19);
            case VerticalOrigin.TopMarginArea:
                return BookmarkStart.GetString("", 19);
            case VerticalOrigin.BottomMarginArea:
                return BookmarkStart.GetString("", 19);
            case VerticalOrigin.InnerMarginArea:
                return BookmarkStart.GetString("", 19);
            case VerticalOrigin.OuterMarginArea:
                return BookmarkStart.GetString("", 19);
            default:
                return BookmarkStart.GetString("", 19);
        }
    }

    /// <summary>
    /// Gets the markup value of a horizontal shape alignment.
    /// </summary>
    private string FormatHorizontalAlignment(ShapeHorizontalAlignment alignment)
    {
        // Left has no case of its own and shares the default branch with unknown values.
        switch (alignment)
        {
            case ShapeHorizontalAlignment.Center:
                return BookmarkStart.GetString("", 18);
            case ShapeHorizontalAlignment.Right:
                return BookmarkStart.GetString("", 18);
            case ShapeHorizontalAlignment.Inside:
                return BookmarkStart.GetString("", 18);
            case ShapeHorizontalAlignment.Outside:
                return BookmarkStart.GetString("", 18);
            default:
                return BookmarkStart.GetString("", 18);
        }
    }

    /// <summary>
    /// Gets the markup value of a vertical shape alignment.
    /// </summary>
    private string FormatVerticalAlignment(ShapeVerticalAlignment alignment)
    {
        // Top has no case of its own and shares the default branch with unknown values.
        switch (alignment)
        {
            case ShapeVerticalAlignment.Center:
                return BookmarkStart.GetString("", 14);
            case ShapeVerticalAlignment.Bottom:
                return BookmarkStart.GetString("", 14);
            case ShapeVerticalAlignment.Inside:
                return BookmarkStart.GetString("", 14);
            case ShapeVerticalAlignment.Outside:
                return BookmarkStart.GetString("", 14);
            default:
                return BookmarkStart.GetString("", 14);
        }
    }

    /// <summary>
    /// Gets the markup value of a text wrapping style.
    /// </summary>
    private string FormatTextWrapping(TextWrappingStyle style)
    {
        // Square and InFrontOfText are stacked on default, so they return the same value as any
        // unlisted style.
        switch (style)
        {
            case TextWrappingStyle.Inline:
                return BookmarkStart.GetString("", 5);
            case TextWrappingStyle.TopAndBottom:
                return BookmarkStart.GetString("", 5);
            case TextWrappingStyle.Tight:
                return BookmarkStart.GetString("", 5);
            case TextWrappingStyle.Through:
                return BookmarkStart.GetString("", 5);
            case TextWrappingStyle.Square:
            case TextWrappingStyle.InFrontOfText:
            default:
                return BookmarkStart.GetString("", 5);
        }
    }

    #endregion

    #region Text box lines

    /// <summary>
    /// Writes the line element of a text box when it has a dash or line style.
    /// </summary>
    private void WriteTextBoxFormat(TextBoxFormat format)
    {
        // Both lookups return null for values that need no markup, and these nulls decide what is
        // written below.
        string dashStyle = FormatLineDashing2(format.LineDashing);
        string lineStyle = FormatTextBoxLineStyle2(format.LineStyle);

        // Returning here avoids an empty line element; for example, DashDot dashing with a line
        // style outside the four listed produces no output at all.
        if (dashStyle == null && lineStyle == null)
            return;

        writer.WriteStartElement(BookmarkStart.GetString("", 11), tagNames[BookmarkStart.GetString("", 11)]);
        // Each attribute is written only when its lookup found a value, so a Double line with
        // DashDot dashing gets only the line style attribute.
        if (dashStyle != null)
            writer.WriteAttribute(BookmarkStart.GetString("", 11), dashStyle);
        if (lineStyle != null)
            writer.WriteAttribute(BookmarkStart.GetString("", 11), lineStyle);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Gets the markup value of a line dashing, or null when none is written.
    /// </summary>
    private string FormatLineDashing2(LineDashing dashing)
    {
        // Only the six listed dashings yield a value; DashDot, DashDotDot, DotGEL and any other
        // value return null, which WriteTextBoxFormat treats as nothing to write.
        switch (dashing)
        {
            case LineDashing.Dot:
                return BookmarkStart.GetString("", 18);
            case LineDashing.DashGEL:
                return BookmarkStart.GetString("", 18);
            case LineDashing.LongDashGEL:
                return BookmarkStart.GetString("", 18);
            case LineDashing.DashDotGEL:
                return BookmarkStart.GetString("", 18);
            case LineDashing.LongDashDotGEL:
                return BookmarkStart.GetString("", 18);
            case LineDashing.LongDashDotDotGEL:
                return BookmarkStart.GetString("", 18);
            case LineDashing.DashDot:
            case LineDashing.DashDotDot:
            case LineDashing.DotGEL:
            default:
                return null;
        }
    }

    /// <summary>
    /// Gets the markup value of a text box line style, or null when none is written.
    /// </summary>
    private string FormatTextBoxLineStyle2(TextBoxLineStyle style)
    {
        // Double, ThickThin, ThinThick and Triple yield a value; every other style returns null
        // and leaves the attribute out.
        switch (style)
        {
            case TextBoxLineStyle.Double:
                return BookmarkStart.GetString("", 9);
            case TextBoxLineStyle.ThickThin:
                return BookmarkStart.GetString("", 9);
            case TextBoxLineStyle.ThinThick:
                return BookmarkStart.GetString("", 9);
            case TextBoxLineStyle.Triple:
                return BookmarkStart.GetString("", 9);
            default:
                return null;
        }
    }

    /// <summary>
    /// Gets the markup value of a border style.
    /// </summary>
    private string FormatBorderStyle(BorderStyle style)
    {
        // Thick is stacked on default, so it and any unlisted style map to the same result.
        switch (style)
        {
            case BorderStyle.Single:
                return BookmarkStart.GetString("", 4);
            case BorderStyle.Double:
                return BookmarkStart.GetString("", 4);
            case BorderStyle.Triple:
                return BookmarkStart.GetString("", 4);
            case BorderStyle.ThinThickMediumGap:
                return BookmarkStart.GetString("", 4);
            case BorderStyle.ThickThinMediumGap:
                return BookmarkStart.GetString("", 4);
            case BorderStyle.Thick:
            default:
                return BookmarkStart.GetString("", 4);
        }
    }

    #endregion

    #region Text box margins

    /// <summary>
    /// Writes the internal margins of a text box as one attribute.
    /// </summary>
    private void WriteTextBoxMargins(TextBox textBox)
    {
        // Each margin is rounded to three decimals before formatting, and zero skips the rounding
        // because it would not change; for example, 7.2004 becomes 7.2.
        float left = textBox.Format.InternalMargin.Left;
        if (left != 0f)
            left = (float)Math.Round((double)left, 3);

        float right = textBox.Format.InternalMargin.Right;
        if (right != 0f)
            right = (float)Math.Round((double)right, 3);

        float top = textBox.Format.InternalMargin.Top;
        if (top != 0f)
            top = (float)Math.Round((double)top, 3);

        float bottom = textBox.Format.InternalMargin.Bottom;
        if (bottom != 0f)
            bottom = (float)Math.Round((double)bottom, 3);

        // The inset string is built in left, top, right, bottom order, with the same separator
        // after every number, the last one included. XmlConvert.ToString gives culture-independent
        // text, so a comma decimal separator never enters the value.
        string inset = string.Empty;
        inset = inset + XmlConvert.ToString(left) + BookmarkStart.GetString("", 4);
        inset = inset + XmlConvert.ToString(top) + BookmarkStart.GetString("", 4);
        inset = inset + XmlConvert.ToString(right) + BookmarkStart.GetString("", 4);
        inset = inset + XmlConvert.ToString(bottom) + BookmarkStart.GetString("", 4);
        writer.WriteAttribute(BookmarkStart.GetString("", 4), inset);
    }

    #endregion

    #region Embedded fields

    /// <summary>
    /// Tells whether a paragraph item belongs to the embedded field being written.
    /// </summary>
    private bool IsInsideTextBoxField(ParagraphBase item)
    {
        // Pictures, text boxes, shapes and groups are first checked against the innermost open
        // field on the stack.
        if (item is DocPicture || item is TextBox || item is ShapeObject || item is ShapeGroup)
        {
            if (fieldStack != null && fieldStack.Count > 0)
            {
                Field current = fieldStack.Peek();
                // An embed field on top means the drawing belongs to that field, so it counts as
                // inside.
                if (current != null && current.Type == FieldType.FieldEmbed)
                    return true;

                // A shape field on top clears skipContent and reports the item as outside, so
                // later ordinary items stop being treated as inside until an embed field end sets
                // the flag again.
                if (current != null && current.Type == FieldType.FieldShape)
                {
                    skipContent = false;
                    return false;
                }
            }
        }

        // Fields and field marks count as inside only while an embed field is the innermost open
        // field; a null or empty stack returns false.
        if (item is Field || item is FieldMark)
        {
            if (fieldStack == null || fieldStack.Count <= 0)
                return false;

            Field top = fieldStack.Peek();
            if (top == null || top.Type != FieldType.FieldEmbed)
                return false;

            FieldMark mark = item as FieldMark;
            // The end mark of that embed field pops it and sets skipContent, so following ordinary
            // items count as inside while any field remains on the stack.
            if (mark != null && mark.Type == FieldMarkType.FieldEnd)
            {
                fieldStack.Pop();
                skipContent = true;
            }
            return true;
        }

        // Any other item counts as inside only when skipContent is set and the stack still holds
        // at least one field.
        if (!skipContent)
            return false;

        return fieldStack != null && fieldStack.Count != 0;
    }

    #endregion

    #region Shapes

    /// <summary>
    /// Writes a shape run with its primary and fallback content.
    /// </summary>
    private void WriteShape(PictureParagraph shape)
    {
        // When the document has no DocxPackage, nothing is written, not even the run element.
        if (document.DocxPackage == null)
            return;

        writer.WriteStartElement(BookmarkStart.GetString("", 16), tagNames[BookmarkStart.GetString("", 16)]);
        // Run properties are written right after the run start so they come before any content.
        WriteRunProperties(shape.CharFormat);

        Stream stream;
        // Both content paths are written only when Data and Buffer are both present and Data !=
        // Buffer holds. Otherwise the shape gets a single content path.
        if (shape.Data != null
            && shape.Buffer != null
            && shape.Data != shape.Buffer)
        {
            writer.WriteStartElement(BookmarkStart.GetString("", 16), tagNames[BookmarkStart.GetString("", 16)]);
            writer.WriteStartElement(BookmarkStart.GetString("", 16), tagNames[BookmarkStart.GetString("", 16)]);
            writer.WriteAttribute(BookmarkStart.GetString("", 16), BookmarkStart.GetString("", 16));
            // Primary content, read from Data, goes into the first inner element. Fallback
            // content, read from Buffer, goes into the second. The WriteEndElement calls close
            // these innermost first.
            stream = GetShapeImageStream(shape, false);
            WriteStreamContent(stream);
            writer.WriteEndElement();
            writer.WriteStartElement(BookmarkStart.GetString("", 16), tagNames[BookmarkStart.GetString("", 16)]);
            stream = GetShapeImageStream(shape, true);
            WriteStreamContent(stream);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        else
        {
            // With a single content path, the primary content is written directly inside the run,
            // with no wrapper elements.
            stream = GetShapeImageStream(shape, false);
            WriteStreamContent(stream);
        }

        // Closes the run opened at the start of the method, in both branches.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Gets the content stream of a shape, either the primary or the fallback one.
    /// </summary>
    private Stream GetShapeImageStream(PictureParagraph shape, bool fallback)
    {
        Stream stream = null;
        List<string> values = null;

        // Shapes that carry XML attributes or entries get their content from ExtractStream. Shapes
        // with neither have their raw Data or Buffer passed through RewriteXmlStream instead.
        if (shape.XmlAttributes.Count != 0 || shape.Entries.Count != 0)
        {
            stream = ExtractStream(shape, fallback);
        }
        else
        {
            values = new List<string>();
            // The fallback flag picks Buffer over Data, matching the order WriteShape uses when it
            // writes two content paths.
            if (fallback)
                stream = RewriteXmlStream(shape.Buffer, ref values);
            else
                stream = RewriteXmlStream(shape.Data, ref values);
        }

        return stream;
    }

    /// <summary>
    /// Writes the content of a stream into the current part.
    /// </summary>
    private void WriteStreamContent(Stream stream)
    {
        // Hands the whole write to RewriteXml with false as its second argument, so both content
        // paths of WriteShape go through the same routine.
        RewriteXml(stream, false);
    }

    #endregion
}
