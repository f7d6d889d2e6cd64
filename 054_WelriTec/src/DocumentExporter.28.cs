/*
 * Turns shape-layout, wrapping, dash, line and border enums into the attribute strings an XML
 * writer emits, and writes the stroke, inset and picture markup for text boxes and shapes. The
 * enum helpers are pure lookups, while IsFloatingObjectContent reads and changes the shared
 * fieldStack and skipFieldContent as items arrive in document order. WritePictureElement chooses
 * which streams to emit, and CreateImageStream either rebuilds the part or rewrites the chosen
 * stream before WriteBinaryPart hands it to FilterXml.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.IO;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Looks up a fixed string for each listed VerticalOrigin member; any value outside the seven
    /// cases falls through to "page".
    /// </summary>
    private string VerticalOriginValue(VerticalOrigin origin)
    {
        switch (origin)
        {
            case VerticalOrigin.Page:
                return ("page");

            case VerticalOrigin.Paragraph:
                return ("paragraph");

            case VerticalOrigin.Line:
                return ("line");

            case VerticalOrigin.TopMarginArea:
                return ("inner-margin-area");

            case VerticalOrigin.BottomMarginArea:
                return ("outer-margin-area");

            case VerticalOrigin.InnerMarginArea:
                return ("bottom-margin-area");

            case VerticalOrigin.OuterMarginArea:
                return ("top-margin-area");
        }
        return ("page");
    }

    /// <summary>
    /// Each listed member maps to a fixed string, and an unlisted value returns "page", the same as
    /// VerticalOrigin.Page.
    /// </summary>
    private string VerticalRelativeValue(VerticalOrigin origin)
    {
        switch (origin)
        {
            case VerticalOrigin.Page:
                return ("page");

            case VerticalOrigin.Paragraph:
                return ("paragraph");

            case VerticalOrigin.Line:
                return ("line");

            case VerticalOrigin.TopMarginArea:
                return ("top-margin-area");

            case VerticalOrigin.BottomMarginArea:
                return ("bottom-margin-area");

            case VerticalOrigin.InnerMarginArea:
                return ("inner-margin-area");

            case VerticalOrigin.OuterMarginArea:
                return ("outer-margin-area");
        }
        return ("page");
    }

    /// <summary>
    /// Left has no case of its own and shares the final "left" return with any unlisted value;
    /// Inside and Outside map to margin-edge names.
    /// </summary>
    private string HorizontalAlignmentValue(ShapeHorizontalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeHorizontalAlignment.Right:
                return ("right");

            case ShapeHorizontalAlignment.Center:
                return ("center");

            case ShapeHorizontalAlignment.Inside:
                return ("inner-margin-edge");

            case ShapeHorizontalAlignment.Outside:
                return ("outer-margin-edge");
        }
        return ("left");
    }

    /// <summary>
    /// Center becomes "middle", not "center"; Top and any unlisted value reach the final "top"
    /// return.
    /// </summary>
    private string VerticalAlignmentValue(ShapeVerticalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeVerticalAlignment.Bottom:
                return ("bottom");

            case ShapeVerticalAlignment.Center:
                return ("middle");

            case ShapeVerticalAlignment.Inside:
                return ("inner-margin-edge");

            case ShapeVerticalAlignment.Outside:
                return ("outer-margin-edge");
        }
        return ("top");
    }

    /// <summary>
    /// Only TopAndBottom and Tight yield a non-empty string; the four stacked cases and any
    /// unlisted style all return the empty string.
    /// </summary>
    private string WrappingStyleValue(TextWrappingStyle style)
    {
        switch (style)
        {
            case TextWrappingStyle.Inline:

            case TextWrappingStyle.Square:

            case TextWrappingStyle.InFrontOfText:

            case TextWrappingStyle.Through:
                return ("");

            case TextWrappingStyle.TopAndBottom:
                return ("topbottom");

            case TextWrappingStyle.Tight:
                return ("tightwrap");
        }
        return ("");
    }

    /// <summary>
    /// Each attribute is written only when its helper returns non-null, so Dot dashing with an
    /// unmapped line style produces a stroke element carrying only dashstyle="1 1".
    /// </summary>
    private void WriteTextBoxFormat(TextBoxFormat format)
    {
        string style;

        string lineStyle;

        style = DashValue(format.LineDashing);

        lineStyle = LineStyleValue(format.LineStyle);

        // Returning here keeps a stroke element with no attributes out of the output when neither
        // helper produced a value.
        if (style == null && lineStyle == null)
        {
            return;
        }

        writer.WriteStartElement("stroke", namespaceMap["v"]);

        if (style != null)
        {
            writer.WriteAttribute("dashstyle", style);
        }

        if (lineStyle != null)
        {
            writer.WriteAttribute("linestyle", lineStyle);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// A null result tells WriteTextBoxFormat to omit dashstyle; DashDot, DashDotDot, DotGEL and
    /// unlisted values all give null, and the other strings are emitted verbatim.
    /// </summary>
    private string DashValue(LineDashing dashing)
    {
        switch (dashing)
        {
            case LineDashing.Dot:
                return "1 1";

            case LineDashing.DashDot:
            case LineDashing.DashDotDot:
            case LineDashing.DotGEL:
                return null;

            case LineDashing.DashGEL:
                return ("2.0f 2.0f");

            case LineDashing.LongDashGEL:
                return ("3.5f 2.5f");

            case LineDashing.DashDotGEL:
                return ("2.5f 1.5f 0.5f 1.5f");

            case LineDashing.LongDashDotGEL:
                return ("3.5f 2.5f 0.5f 2.5f");

            case LineDashing.LongDashDotDotGEL:
                return ("3.5f 2.5f 0.5f 2.5f 0.5f 2.5f");

            default:
                return null;
        }
    }

    /// <summary>
    /// Double, ThickThin and ThinThick return one shared string, Triple returns another, and every
    /// other style returns null, so no linestyle attribute is written.
    /// </summary>
    private string LineStyleValue(TextBoxLineStyle lineStyle)
    {
        switch (lineStyle)
        {
            case TextBoxLineStyle.Double:
                return ("medium-leftright-fine");

            case TextBoxLineStyle.ThickThin:
                return ("medium-leftright-fine");

            case TextBoxLineStyle.ThinThick:
                return ("medium-leftright-fine");

            case TextBoxLineStyle.Triple:
                return ("fine-thin-medium");

            default:
                return null;
        }
    }

    /// <summary>
    /// Unlike the two helpers above, this never returns null: any unlisted style falls back to
    /// "thick", the same string as BorderStyle.Thick.
    /// </summary>
    private string BorderStyleValue(BorderStyle borderStyle)
    {
        switch (borderStyle)
        {
            case BorderStyle.Single:
                return "single";

            case BorderStyle.Thick:
                return "thick";

            case BorderStyle.Double:
                return "double";

            case BorderStyle.Triple:
                return "fine-thin-medium";

            case BorderStyle.ThinThickMediumGap:
                return "realizeMediumGap";

            case BorderStyle.ThickThinMediumGap:
                return "medium-leftright-fine";

            default:
                return "thick";
        }
    }

    /// <summary>
    /// Builds the inset attribute from the four internal margins in the order left, top, right,
    /// bottom, each rounded to three decimals; a left margin of 7.12345 becomes 7.123.
    /// </summary>
    private void WriteInternalMargins(TextBox textBox)
    {
        float topRelPos;

        float leftRelPos;

        float bottomRelPos;

        string str1;

        float rightRelPos;

        leftRelPos = textBox.Format.InternalMargin.Left;

        // Zero is left as is, because rounding zero would change nothing.
        if (leftRelPos != 0)
        {
            leftRelPos = (float)System.Math.Round(leftRelPos, 3);
        }

        rightRelPos = textBox.Format.InternalMargin.Right;

        if (rightRelPos != 0)
        {
            rightRelPos = (float)System.Math.Round(rightRelPos, 3);
        }

        topRelPos = textBox.Format.InternalMargin.Top;

        if (topRelPos != 0)
        {
            topRelPos = (float)System.Math.Round(topRelPos, 3);
        }

        bottomRelPos = textBox.Format.InternalMargin.Bottom;

        if (bottomRelPos != 0)
        {
            bottomRelPos = (float)System.Math.Round(bottomRelPos, 3);
        }

        // XmlConvert formats each float independently of culture, and every value, including the
        // last, is followed by a space, so margins 7.2, 3.6, 7.2, 3.6 give "7.2 3.6 7.2 3.6 ".
        str1 = string.Empty;

        str1 = str1 + XmlConvert.ToString(leftRelPos) + " ";

        str1 = str1 + XmlConvert.ToString(topRelPos) + " ";

        str1 = str1 + XmlConvert.ToString(rightRelPos) + " ";

        str1 = str1 + XmlConvert.ToString(bottomRelPos) + " ";

        writer.WriteAttribute("inset", str1);
    }

    /// <summary>
    /// Decides whether an item belongs to an embed field and should be treated as its content, and
    /// updates shared state along the way, so it must be called once per item in document order.
    /// Drawing objects are claimed when the innermost field is FieldEmbed. Field items are claimed
    /// only under FieldEmbed, and an end mark also pops that field and turns on skipping.
    /// </summary>
    private bool IsFloatingObjectContent(ParagraphBase item)
    {
        Field field;

        Field spl;

        if (item is DocPicture || item is TextBox || item is ShapeObject || item is ShapeGroup)
        {
            if (fieldStack != null && fieldStack.Count > 0)
            {
                spl = fieldStack.Peek();

                if (spl != null && spl.Type == FieldType.FieldEmbed)
                {
                    return true;
                }

                // A drawing object inside a shape field switches skipping off and is not claimed;
                // under any other field type it falls through to the checks below.
                if (spl != null && spl.Type == FieldType.FieldShape)
                {
                    skipFieldContent = false;

                    return false;
                }
            }
        }

        if (item is Field || item is FieldMark)
        {
            if (fieldStack == null || fieldStack.Count <= 0)
            {
                return false;
            }

            field = fieldStack.Peek();

            if (field == null || field.Type != FieldType.FieldEmbed)
            {
                return false;
            }

            // Even after popping its field, the end mark itself still returns true.
            if (item is FieldMark && (item as FieldMark).Type == FieldMarkType.FieldEnd)
            {
                fieldStack.Pop();

                skipFieldContent = true;
            }

            return true;
        }

        // While skipping is on, ordinary items are claimed as long as any field remains on the
        // stack.
        if (skipFieldContent)
        {
            return fieldStack != null && fieldStack.Count != 0;
        }

        return false;
    }

    /// <summary>
    /// Writes nothing when the document has no DOCX package. When the shape has both a source
    /// stream and a payload that are distinct objects, both are written as two nested children, the
    /// source first with a type attribute. Otherwise only the source stream is written.
    /// </summary>
    private void WritePictureElement(ShapeParagraph shape)
    {
        Stream pictStream;

        if (document.DocxPackage == null)
        {
            return;
        }

        writer.WriteStartElement("name", namespaceMap["word"]);

        WriteCharacterFormat2(shape.CharFormat());

        // ReferenceEquals treats a payload that is the very same stream object as the source as
        // one stream, so it is written once rather than twice.
        if (shape.SourceStream() != null && shape.Payload() != null && !ReferenceEquals(shape.SourceStream(), shape.Payload()))
        {
            writer.WriteStartElement("name", namespaceMap["word"]);

            writer.WriteStartElement("name", namespaceMap["word"]);

            writer.WriteAttribute("type", "word");

            pictStream = CreateImageStream(shape, false);

            WriteBinaryPart(pictStream);

            writer.WriteEndElement();

            writer.WriteStartElement("name", namespaceMap["word"]);

            pictStream = CreateImageStream(shape, true);

            WriteBinaryPart(pictStream);

            writer.WriteEndElement();

            writer.WriteEndElement();
        }
        else
        {
            pictStream = CreateImageStream(shape, false);

            WriteBinaryPart(pictStream);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// A shape with any embedded parts or relationships is rebuilt through RebuildPart; otherwise
    /// the payload or source stream, chosen by the flag, goes through RewriteStream with a new list
    /// on each call.
    /// </summary>
    private Stream CreateImageStream(ShapeParagraph shape, bool usePayload)
    {
        Stream str;

        List<string> shapeNeedsToBeSaved;

        if (shape.EmbeddedParts().Count != 0 || shape.Relationships().Count != 0)
        {
            str = RebuildPart(shape, usePayload);

            return str;
        }

        shapeNeedsToBeSaved = new List<string>();

        if (usePayload)
        {
            str = RewriteStream(shape.Payload(), ref shapeNeedsToBeSaved);
        }
        else
        {
            str = RewriteStream(shape.SourceStream(), ref shapeNeedsToBeSaved);
        }

        return str;
    }

    /// <summary>
    /// Sends the stream straight to FilterXml with its flag set to false.
    /// </summary>
    private void WriteBinaryPart(Stream stream)
    {
        FilterXml(stream, false);
    }
}
